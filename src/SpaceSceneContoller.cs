/*
 * Drives the in-space screen. Start takes the shared game, begins loading the player's ship prefab
 * in the background, and subscribes to the game's fuel, money, structure, position, notification
 * and mode events, each of which refreshes its part of the HUD. OnDestroy removes the same
 * handlers and destroys the ship. Update polls the load until it completes. The refuel and scan
 * buttons open one panel while hiding the other, and the class's events tell listeners when those
 * panels or modal notifications appear or close.
 */
using System;
using DG.Tweening;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpaceSceneContoller : MonoBehaviour
{
	public event Action ScanPanelAppeared;
	public event Action RefuelPanelAppeared;
	public event Action ModalNotificationAppeared;
	public event Action ModalNotificationClosed;

	public Indicator fuelIndicator;
	public Indicator structureIndicator;
	public TextMeshProUGUI creditsIndicator;
	public TextPanelController textPanelController;
	public Image questToggleImage;
	public FuelPanelController fuelPanelController;
	public Button refuelButton;
	public ScanPanelController scanPanelController;
	public SpaceMapSwitchController switchController;
	public GalaxyRenderer galaxyRenderer;
	public AudioClip moneyAudioClip;
	public Transform shipModelParent;
	public string[] shipPrefabNames;
	public ButtonStateController buttonStateController;
	public AudioClip dangerSound;

	private Game game;
	/// <summary>
	/// Starts at -1 so that the first real assignment, even 0 credits, differs and writes the
	/// label.
	/// </summary>
	private int indicatorMoney = -1;
	private int money;
	private int prevMoney;
	private ResourceRequest shipModelLoading;
	private bool shipIsLoaded;
	private GameObject shipModel;


	/// <summary>
	/// The label is written only when the number actually changes, which matters because the
	/// credits tween calls this setter on every step.
	/// </summary>
	private int IndicatorMoney
	{
		get { return indicatorMoney; }
		set
		{
			if (indicatorMoney != value)
			{
				indicatorMoney = value;
				creditsIndicator.text = indicatorMoney.ToString();
			}
		}
	}

	void Start ()
	{
		game = GameController.Instance.Game;
		money = game.Money;

		//загружаем корабль игрока
		int shipType = Mathf.Clamp(game.GetPlayerShipType(), 0, shipPrefabNames.Length - 1);
		// The ship type is clamped into the prefab array, so an out-of-range type loads the first
		// or last name instead of failing the index.
		shipModelLoading = Resources.LoadAsync(shipPrefabNames[shipType]);

		game.FuelChanged += OnFuelChanged;
		game.MoneyChanged += OnMoneyChanged;
		game.StructureChanged += OnStructureChanged;
		game.PositionChanged += OnPositionChanged;
		game.ModalNotificationWithCallbackCreated += OnModalNotificationWithCallbackCreated;
		game.GameModeChanged += OnGameModeChanged;

		UpdateUI();

		StartCoroutine(CheckQuestPrize());
	}

	private System.Collections.IEnumerator CheckQuestPrize()
	{
		//небольшая задержка на случай если какой-то вопрос погасил игру (например, система оповещений),
		//чтобы занулиннулись награда
		yield return new WaitForSeconds(1f);
		game.CheckSuccessfullyFinishedQuest();
	}

	void OnDestroy()
	{
		Destroy(shipModel);
		Resources.UnloadUnusedAssets();

		game.FuelChanged -= OnFuelChanged;
		game.MoneyChanged -= OnMoneyChanged;
		game.StructureChanged -= OnStructureChanged;
		game.PositionChanged -= OnPositionChanged;
		game.ModalNotificationWithCallbackCreated -= OnModalNotificationWithCallbackCreated;
		game.GameModeChanged -= OnGameModeChanged;
	}

	void OnGameModeChanged()
	{
		UpdateTextPanel();
		buttonStateController.UpdateButtonsState();
	}

	void Update()
	{
		// Checked every frame because the load is asynchronous; shipIsLoaded makes the
		// instantiation happen exactly once.
		if (!shipIsLoaded && shipModelLoading.isDone)
		{
			shipIsLoaded = true;
			shipModel = Instantiate((GameObject) shipModelLoading.asset);
			shipModel.transform.SetParent(shipModelParent, false);
			DlcSupport.DlcController.Instance.OnShipLoaded(game.GetPlayerShipType(), shipModel.GetComponentInChildren<MeshRenderer>().sharedMaterial);

			var visualEffects = shipModel.GetComponentsInChildren<ParticleSystem>();
			foreach (var effect in visualEffects)
			{
				// Each particle system is advanced by ten seconds before it plays, so its effects
				// appear already under way rather than starting from nothing.
				effect.Simulate(10f);
				effect.Play();
			}
		}
	}

	private void OnFuelChanged()
	{
		// The danger sound plays when the nearest visible star is farther than the remaining fuel,
		// for example distance 12 with fuel 10.
		if (game.FindNearestVisibleStarDistance() > game.Fuel)
		{
			SoundManager.Instance.PlayOneShot(dangerSound);
		}

		UpdateFuelIndicator();
	}

	private void OnMoneyChanged()
	{
		// Money is cached so that the coin sound plays only on a real change; the indicator still
		// animates toward the new total either way.
		prevMoney = money;
		money = game.Money;
		if (prevMoney != money)
		{
			SoundManager.Instance.PlayOneShot(moneyAudioClip);
		}

		UpdateCreditsIndicator(true);
	}

	public void ShowModalNotification(string text)
	{
		DialogBoxController.Instance.ShowOkState(text, OnModalNotificationClosed);

		if (ModalNotificationAppeared != null)
		{
			ModalNotificationAppeared.Invoke();
		}
	}

	private void OnModalNotificationClosed(DialogBoxController controller)
	{
		if (ModalNotificationClosed != null)
		{
			ModalNotificationClosed.Invoke();
		}
	}

	private void OnModalNotificationWithCallbackCreated(string text, Action callback)
	{
		// Closing this dialog raises ModalNotificationClosed first and then runs the game's
		// callback.
		DialogBoxController.Instance.ShowOkState(text, delegate(DialogBoxController controller)
		{
			if (ModalNotificationClosed != null)
			{
				ModalNotificationClosed.Invoke();
			}

			callback.Invoke();
		});

		if (ModalNotificationAppeared != null)
		{
			ModalNotificationAppeared.Invoke();
		}
	}

	private void OnStructureChanged()
	{
		// The alarm fires below a quarter of maximum structure: with MaxStructure 100, a structure
		// of 24 sounds it and 25 does not.
		if (game.Structure < game.MaxStructure * 0.25f)
		{
			SoundManager.Instance.PlayOneShot(dangerSound);
		}

		UpdateStructureIndicator();
	}

	private void OnPositionChanged()
	{
		UpdateTextPanel();
		fuelPanelController.Hide();
		scanPanelController.Hide();
		buttonStateController.UpdateButtonsState();
	}

	private void UpdateUI()
	{
		UpdateTextPanel();
		UpdateFuelIndicator();
		UpdateStructureIndicator();
		UpdateCreditsIndicator(false);
		buttonStateController.UpdateButtonsState();
	}

	private void UpdateTextPanel()
	{
		StarSystem starSystem = game.GetPlayerStarSystem();
		// The quest toggle turns a stronger green when the current system offers a quest, and a
		// pale green otherwise.
		questToggleImage.color = starSystem.HasQuest() ? new Color32(179, 255, 0, 255) : new Color32(231, 255, 170, 255);
		textPanelController.SetStarSystem(starSystem);
	}

	private void UpdateCreditsIndicator(bool animate)
	{
		if (animate)
		{
			// Tweens the displayed number from whatever it shows now to the cached money over one
			// second. It goes through IndicatorMoney so the label follows each step.
			DOTween.To(() => IndicatorMoney, x => IndicatorMoney = x, money, 1.0f);
		}
		else
		{
			// Used on the first draw, so the starting balance appears at once.
			IndicatorMoney = game.Money;
		}
	}

	private void UpdateFuelIndicator()
	{
		fuelIndicator.currentValue = game.Fuel;
		fuelIndicator.maxValue = game.MaxFuel;
		fuelIndicator.UpdateView();
		
		// The refuel button's availability is re-evaluated on every fuel change.
		refuelButton.interactable = game.CanRefuel();
	}

	private void UpdateStructureIndicator()
	{
		structureIndicator.currentValue = game.Structure;
		structureIndicator.maxValue = game.MaxStructure;
		structureIndicator.UpdateView();
	}

	public void OnMenuButtonClicked()
	{
		InGameMenuController.Instance.Show();
	}

	public void OnGalaxyMapButtonClicked()
	{
		// Both panels close before switching to the map.
		fuelPanelController.Hide();
		scanPanelController.Hide();		
		switchController.SwitchToMap(false);
	}

	public void OnBackToMapButtonClicked()
	{
		switchController.SwitchToSpace();
	}

	public void OnRefuelButtonClicked()
	{
		scanPanelController.Hide();
		fuelPanelController.Show(game);

		if (RefuelPanelAppeared != null)
		{
			RefuelPanelAppeared.Invoke();
		}
	}

	public void OnScanButtonClicked()
	{
		fuelPanelController.Hide();
		scanPanelController.Show(game);
		
		if (ScanPanelAppeared != null)
		{
			ScanPanelAppeared.Invoke();
		}
	}

	public void OnStartQuestClicked()
	{
		game.StartCurrentSystemQuest();
	}
}
