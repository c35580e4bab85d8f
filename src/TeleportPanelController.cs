/*
 * Shows how many teleports remain and lets the player use one. The button is disabled while a
 * quest runs, and the panel switches itself off when the count falls to zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TeleportPanelController : MonoBehaviour
{
	private Game game;
	private TeleportBonus teleport;
	

	public TextMeshProUGUI countText;
	public Button useButton;

	void Awake()
	{
		game = GameController.Instance.Game;
		game.TeleportCountChanged += OnTeleportCountChanged;
		game.RunningQuestStateChanged += OnRunningQuestStateChanged;
	}

	void OnDestroy()
	{
		if (game != null)
		{
			game.TeleportCountChanged -= OnTeleportCountChanged;
			game.RunningQuestStateChanged -= OnRunningQuestStateChanged;
		}
	}

	void OnEnable()
	{
		// The teleport and its count are re-read on every enable, so a panel that is reactivated
		// later shows the current count.
		teleport = GameController.Instance.Game.GetInventory().Teleport;
		countText.text = teleport.GetCountString();
		UpdateButtonState();
	}

	private void OnRunningQuestStateChanged()
	{
		UpdateButtonState();
	}

	private void UpdateButtonState()
	{
		useButton.interactable = !GameController.Instance.Game.IsRunningQuest;
	}

	private void OnTeleportCountChanged(int count)
	{
		if (count == 0)
		{
			gameObject.SetActive(false);
			return;
		}
		
		countText.text = teleport.GetCountString();
	}

	public void OnTeleportButtonClicked()
	{
		teleport.Use();
	}
}
