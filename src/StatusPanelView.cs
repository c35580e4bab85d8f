/*
 * Shows the player's bonuses and a luck stage on the status tab. Init subscribes to inventory
 * bonus updates and luck changes and builds an entry for each existing bonus; Dispose
 * unsubscribes. Entries are created once per bonus, cached, and then shown or hidden as the bonus
 * turns active or inactive. While the panel is off screen, a newly shown entry or a luck-stage
 * change starts the tab's blinker. OnAppeared stops the blinker, and OnDisappeared marks every
 * entry read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuestPlayer;
using UnityEngine;
using Utils;

public class StatusPanelView : PanelView
{
	public ToggleBlinker toggleBlinker;
	public BonusEntry usableBonusEntryPrefab;
	public BonusEntry usualBonusEntryPrefub;
	public Transform parentTransform;
	public GameObject hintGameObject;
	public BonusEntry luckIndicator;
	public HintPanelController hintPanelController;

	private Game game;
	private bool isActive = false;

	
	/// <summary>
	/// Holds one entry per bonus object. Entries for inactive bonuses are hidden but kept.
	/// </summary>
	private readonly Dictionary<Bonus, BonusEntry> bonusEntries = new Dictionary<Bonus, BonusEntry>();
	private int prevLuckStage = -1;
	private StringBuilder stringBuilder = new StringBuilder();

	public override void Init()
	{
		game = GameController.Instance.Game;
		game.GetInventory().BonusUpdated += OnBonusUpdated;
		game.LuckChanged += OnLuckChanged;
		ShowBonuses();
		UpdateLuckText();
	}

	public override void Dispose()
	{
		game.GetInventory().BonusUpdated -= OnBonusUpdated;
		game.LuckChanged -= OnLuckChanged;
	}

	private void OnLuckChanged()
	{
		// Luck is bucketed by twenties into stages 0 to 4: 45 gives 2, 100 and above give 4, and
		// negative luck gives 0.
		int luckStage = Mathf.Clamp(game.LuckWithBonuses / 20, 0, 4);
		if (prevLuckStage != luckStage)
		{
			prevLuckStage = luckStage;
			luckIndicator.SetState(BonusEntry.State.NormalNew);
			
			if (!isActive)
			{
				toggleBlinker.StartBlinking();
			}

			UpdateLuckText();
		}
	}

	private void UpdateLuckText()
	{
		int luckStage = Mathf.Clamp(game.LuckWithBonuses / 20, 0, 4);
		// The stage number picks the translation key, for example luckStage2.
		string luckStageString = ("luckStage" + luckStage).GetTranslation();
		luckIndicator.SetText(luckStageString);
		prevLuckStage = luckStage;
	}

	
	private void ToggleHintVisibility()
	{
		bool hasVisibleBonus = false;
		var bonuses = game.GetInventory().bonuses;
		for (int i = 0; i < bonuses.Count; i++)
		{
			var bonus = bonuses[i];
			if (bonus.IsActive())
			{
				hasVisibleBonus = true;
				break;
			}
		}

		// The hint is shown only while no bonus is active.
		hintGameObject.SetActive(!hasVisibleBonus);
	}

	private void OnBonusUpdated(Bonus bonus)
	{
		UpdateBonusEntry(bonus, true);
		ToggleHintVisibility();
	}

	private void UpdateBonusEntry(Bonus bonus, bool addNewMarker)
	{
		BonusEntry bonusEntry;
		if (bonusEntries.ContainsKey(bonus))
		{
			bonusEntry = bonusEntries[bonus];
		}
		else if (bonus is UsableBonus)
		{
			bonusEntry = Instantiate(usableBonusEntryPrefab);
			bonusEntry.transform.SetParent(parentTransform, false);

            // New entries are inserted at sibling index 3 under the parent, so a later entry
            // appears ahead of earlier ones.
            bonusEntry.transform.SetSiblingIndex(3);

            bonusEntries.Add(bonus, bonusEntry);
		}
		else if (bonus is TemporaryBonus || bonus is LoanBonus || bonus is StimulantBonus || bonus is Delivery)
		{
			bonusEntry = Instantiate(usualBonusEntryPrefub);
			bonusEntry.transform.SetParent(parentTransform, false);
            
            bonusEntry.transform.SetSiblingIndex(3);
            
            bonusEntries.Add(bonus, bonusEntry);

            if (bonus is StimulantBonus)
			{
				var stimulantButtonHandler = bonusEntry.GetComponent<PointerClickHandler>();
				// Tapping a stimulant entry opens the hint panel with the translation of its name,
				// and of the name followed by Hint.
				stimulantButtonHandler.OnPointerClickListener = () =>
				{
					string name = ((StimulantBonus) bonus).stimulantName;
					string hintTitle = name.GetTranslation();
					string hintDescription = (name + "Hint").GetTranslation();
					this.hintPanelController.Show(hintTitle, hintDescription);
				};
			}
		}
		else
		{
			// Any other bonus type has no entry prefab and is rejected.
			throw new ArgumentOutOfRangeException("bonus");
		}

		if (bonus.IsActive())
		{
			bool playBlinkingAnimation = false;
			// Blinking and the new marker apply only when a hidden entry becomes visible.
			// Refreshing an entry that is already visible shows it as read.
			if (!bonusEntry.IsVisible())
			{
				if (!isActive)
				{
					toggleBlinker.StartBlinking();
				}

				playBlinkingAnimation = true;
			}

			stringBuilder.Clear();
			stringBuilder.Append(bonus.GetDescription());
			// The description's markup tags are swapped for TextMeshPro color tags.
			stringBuilder.Replace("<clr>", "<color=#EDC111FF>");
			stringBuilder.Replace("<clrEnd>", "</color>");
			
			if (bonus is StimulantBonus)
			{
				if (stringBuilder[stringBuilder.Length - 1] == '.')
				{
					stringBuilder.Remove(stringBuilder.Length - 1, 1);
				}

				//добавляем в конец стимулянтов картинку "знак вопроса"
				stringBuilder.Append("<size=50><sprite=0></size>");
			}

			// During ShowBonuses addNewMarker is false, so bonuses already present at Init appear
			// as read.
			UpdateBonusEntry(bonusEntry, playBlinkingAnimation && addNewMarker, stringBuilder.ToString());
		}
		else
		{
			bonusEntry.Hide();
		}
	}

	private void ShowBonuses()
	{
		var inventory = GameController.Instance.Game.GetInventory();
		for (int i = 0; i < inventory.bonuses.Count; i++)
		{
			var bonus = inventory.bonuses[i];
			UpdateBonusEntry(bonus, false);
		}

		ToggleHintVisibility();
	}

	private void UpdateBonusEntry(BonusEntry bonusEntry, bool showNewIndicators, string text)
	{
		bonusEntry.SetState(showNewIndicators ? BonusEntry.State.NormalNew : BonusEntry.State.NormalRead);
		bonusEntry.Show();
		bonusEntry.SetText(text);
	}

	public override void OnAppeared()
	{
		toggleBlinker.StopBlinking();
		isActive = true;
	}

	public override void OnDisappeared()
	{
		isActive = false;
		luckIndicator.SetState(BonusEntry.State.NormalRead);
		
		foreach (var bonusEntry in bonusEntries.Values)
		{
			bonusEntry.SetState(BonusEntry.State.NormalRead);
		}
	}
}
