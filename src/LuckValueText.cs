/*
 * Shows the current game's luck with bonuses, refreshes on the game's LuckChanged event, and
 * unsubscribes on destroy when the GameController singleton still exists.
 */
using TMPro;
using UnityEngine;

public class LuckValueText : MonoBehaviour
{
    public TextMeshProUGUI text;

    void Awake()
    {
        UpdateText();
        Singleton<GameController>.Instance.Game.LuckChanged += OnLuckChange;
    }

    private void OnDestroy()
    {
        if (Singleton<GameController>.Instance != null)
        {
            Singleton<GameController>.Instance.Game.LuckChanged -= OnLuckChange;
        }
    }

    private void OnLuckChange()
    {
        UpdateText();
    }

    private void UpdateText()
    {
		// For example, a luck of 45 shows "Удача: 45%".
		text.text = string.Format ("Удача: {0}%", Singleton<GameController>.Instance.Game.LuckWithBonuses);
	}
}
