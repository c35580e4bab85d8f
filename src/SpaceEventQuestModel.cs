using System;
using System.Collections.Generic;
using System.Linq;
using Lean;
using QuestPlayer;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that owns every space-event, station and special quest definition, parses them for the
/// current language and picks the next random travel event.
/// </summary>
public class SpaceEventQuestModel : Singleton<SpaceEventQuestModel>
{
	/// <summary>
	/// Weight, not a percent: it is summed with the other candidate weights in ReturnRandomEvent,
	/// so its share depends on how many candidates are eligible.
	/// </summary>
	public int deliveryQuestProbability = 25;

	public List<EventQuest> quests;

	public List<BaseQuest> baseQuests;

	public List<SpaceQuest> messengerQuests;

	public List<SpaceQuest> postMessengerQuests;

	public List<SpecialSpaceQuest> otherQuests;

	private bool languageSet;
	private Language lang;

	private readonly List<SpaceQuest> allQuests = new List<SpaceQuest>();

	private readonly Dictionary<SpaceQuest, float> candidatesProbabilities = new Dictionary<SpaceQuest, float>();

	/// <summary>
	/// Both maps are rebuilt from the game's event history on every roll; lastTimeWasSuccess is
	/// overwritten per event, so only the most recent outcome of each name counts.
	/// </summary>
	private readonly Dictionary<string, int> timesOccured = new Dictionary<string, int>();
	private readonly Dictionary<string, bool> lastTimeWasSuccess = new Dictionary<string, bool>();

	private List<EventQuest> questForRandomSelect = new List<EventQuest>();

	[Serializable]
	public struct BaseQuest
	{
		public BaseType baseType;
		public TextAsset textAsset;
		public TextAsset textAssetEng;

		public TextAsset GetTextAsset(Language language)
		{
			if (language == Language.Russian)
			{
				return textAsset;
			}
			return textAssetEng;
		}
	}

	/// <summary>
	/// Singleton base is expected to construct this; field setup happens in Awake and SetLanguage.
	/// </summary>
	public SpaceEventQuestModel()
	{
	}

	/// <summary>
	/// Re-parsing every quest is costly, so it runs only on the first call or when the language
	/// actually changes.
	/// </summary>
	public void SetLanguage(Language language)
	{
		if (lang == language && languageSet)
		{
			return;
		}
		lang = language;
		languageSet = true;
		LoadQuests();
	}

	/// <summary>
	/// Builds the combined lookup used by GetByName; event quests come first, so on a duplicate
	/// questName the first list wins in FindByQuestName.
	/// </summary>
	private void Awake()
	{
		foreach (EventQuest quest in quests)
		{
			allQuests.Add(quest);
		}
		foreach (SpaceQuest messengerQuest in messengerQuests)
		{
			allQuests.Add(messengerQuest);
		}
		foreach (SpaceQuest postMessengerQuest in postMessengerQuests)
		{
			allQuests.Add(postMessengerQuest);
		}
		foreach (SpecialSpaceQuest otherQuest in otherQuests)
		{
			allQuests.Add(otherQuest);
		}
	}

	/// <summary>
	/// Replaces each definition's parsed Quest and questName with the chosen language; questName is
	/// the text asset name, which is the key used for history and lookups.
	/// </summary>
	private void LoadQuests()
	{
		for (int i = 0; i < quests.Count; i++)
		{
			EventQuest eventQuest = quests[i];
			eventQuest.quest = new QuestPlayer.Quest(eventQuest.GetTextAsset(lang).name, eventQuest.GetTextAsset(lang).bytes);
			eventQuest.questName = eventQuest.GetTextAsset(lang).name;
		}
		for (int j = 0; j < messengerQuests.Count; j++)
		{
			SpaceQuest spaceQuest = messengerQuests[j];
			spaceQuest.quest = new QuestPlayer.Quest(spaceQuest.GetTextAsset(lang).name, spaceQuest.GetTextAsset(lang).bytes);
			spaceQuest.questName = spaceQuest.GetTextAsset(lang).name;
		}
		for (int k = 0; k < postMessengerQuests.Count; k++)
		{
			SpaceQuest spaceQuest2 = postMessengerQuests[k];
			spaceQuest2.quest = new QuestPlayer.Quest(spaceQuest2.GetTextAsset(lang).name, spaceQuest2.GetTextAsset(lang).bytes);
			spaceQuest2.questName = spaceQuest2.GetTextAsset(lang).name;
		}
		for (int l = 0; l < otherQuests.Count; l++)
		{
			SpecialSpaceQuest specialSpaceQuest = otherQuests[l];
			specialSpaceQuest.quest = new QuestPlayer.Quest(specialSpaceQuest.GetTextAsset(lang).name, specialSpaceQuest.GetTextAsset(lang).bytes);
			specialSpaceQuest.questName = specialSpaceQuest.GetTextAsset(lang).name;
		}
	}

	/// <summary>
	/// Returns null quest and Random activity when the name is unknown; the delivery quest
	/// additionally gets its job generated or refreshed.
	/// </summary>
	public void GetByName(string questName, out QuestPlayer.Quest quest, out RandomEventActivityType randomEventActivityType)
	{
		quest = null;
		randomEventActivityType = RandomEventActivityType.Random;
		FindByQuestName(allQuests, questName, ref quest, ref randomEventActivityType);
		// Throws if no DeliveryQuest entry exists in otherQuests, since GetSpecialSpaceQuest
		// returns null.
		if (questName == GetSpecialSpaceQuest(SpecialQuestType.DeliveryQuest).questName)
		{
			UpdateDeliveryVars(quest);
		}
	}

	/// <summary>
	/// Creates a new delivery job only when none is active and the previous origin is not the
	/// current system, so revisiting the same origin keeps the old offer.
	/// </summary>
	private static void UpdateDeliveryVars(QuestPlayer.Quest quest)
	{
		Game game = Singleton<GameController>.Instance.Game;
		Delivery delivery = game.GetInventory().Delivery;
		if (!delivery.IsActive() && delivery.originStarSystem != game.GetPlayerStarSystem())
		{
			// Distances come from the player's system within engine range; 0 is the player's own
			// system and int.MaxValue unreachable, so both are skipped below.
			Dictionary<StarSystem, int> source = game.galaxy.OpenSectorsDijkstra(game.GetPlayerStarSystem(), game.GetEnginePowerWithBonuses());
			KeyValuePair<StarSystem, int>[] array = source.ToArray();
			int num = 0;
			StarSystem starSystem = null;
			// Samples a third of the systems at random and keeps the farthest; with fewer than
			// three systems no sample is taken and the full scan below decides.
			int num2 = array.Length / 3;
			for (int i = 0; i < num2; i++)
			{
				KeyValuePair<StarSystem, int> keyValuePair = array.PickRandomItem();
				if (keyValuePair.Value != 0 && keyValuePair.Value != int.MaxValue)
				{
					if (keyValuePair.Value > num)
					{
						starSystem = keyValuePair.Key;
						num = keyValuePair.Value;
					}
				}
			}
			// Fallback scans all systems for the farthest reachable one; one exists, as
			// GetRandomSpaceEvent offers a delivery only then.
			if (starSystem == null)
			{
				foreach (KeyValuePair<StarSystem, int> keyValuePair2 in array)
				{
					if (keyValuePair2.Value != 0 && keyValuePair2.Value != int.MaxValue && keyValuePair2.Value > num)
					{
						starSystem = keyValuePair2.Key;
						num = keyValuePair2.Value;
					}
				}
			}
			int duration;
			int deliveryBaseReward;
			GetDeliveryBaseValues(num, out duration, out deliveryBaseReward);
			delivery.Update(starSystem, game.GetPlayerStarSystem(), duration, deliveryBaseReward);
		}
		string value = string.Format(StringExtensions.GetTranslation("deliveryDestinationFormat", true), StringExtensions.GetTranslation(delivery.destinationStarSystem.name, true), StringExtensions.GetTranslation(delivery.destinationStarSystem.sector.name.ToString(), true));
		quest.vars.SetDeliveryToStar(value);
		quest.vars.SetDeliveryFromStar(StringExtensions.GetTranslation(delivery.originStarSystem.name, true));
		quest.vars.SetDeliveryDays(delivery.remainingDuration);
	}

	/// <summary>
	/// Example: distance 40 gives duration ceil(52) = 52, num 2, reward ceil(52*35*r) with r in
	/// [1.6, 1.8), i.e. about 2912 to 3276. Each 20 distance units raise the multiplier by 0.15.
	/// </summary>
	private static void GetDeliveryBaseValues(int distance, out int duration, out int deliveryBaseReward)
	{
		duration = Mathf.CeilToInt(distance * 1.3f);
		int num = distance / 20;
		deliveryBaseReward = Mathf.CeilToInt(duration * 35 * UnityEngine.Random.Range(1.3f + num * 0.15f, 1.5f + num * 0.15f));
	}

	/// <summary>
	/// Linear search by name; leaves the ref arguments untouched when nothing matches.
	/// </summary>
	private static bool FindByQuestName(List<SpaceQuest> quests, string questName, ref QuestPlayer.Quest quest, ref RandomEventActivityType randomEventActivityType)
	{
		for (int i = 0; i < quests.Count; i++)
		{
			SpaceQuest spaceQuest = quests[i];
			if (spaceQuest.questName == questName)
			{
				quest = spaceQuest.quest;
				randomEventActivityType = spaceQuest.activityType;
				return true;
			}
		}
		return false;
	}

	public SpecialSpaceQuest GetSpecialSpaceQuest(SpecialQuestType specialQuestType)
	{
		for (int i = 0; i < otherQuests.Count; i++)
		{
			SpecialSpaceQuest specialSpaceQuest = otherQuests[i];
			if (specialSpaceQuest.specialQuestType == specialQuestType)
			{
				return specialSpaceQuest;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a weighted candidate table, then rolls once against probability; returns false with
	/// null name when nothing is eligible or the roll fails.
	/// </summary>
	public bool GetRandomSpaceEvent(float probability, out string questName, out AttackerType attackerType)
	{
		questName = null;
		attackerType = AttackerType.None;
		string last;
		UpdateTimesOccured(out last);
		Game game = Singleton<GameController>.Instance.Game;
		bool flag = game.currentMessenger.HasUnseenCommonHints();
		candidatesProbabilities.Clear();
		// Collector weight is three times the loan penalty scaled by enemy attack rate; zero
		// penalty leaves collectors out entirely.
		float num = game.GetInventory().LoanBonus.GetLoanPenaltyPercent()*3 * game.GetEnemyAttackRate();
		if (num > 0f)
		{
			SpecialSpaceQuest specialSpaceQuest = GetSpecialSpaceQuest(SpecialQuestType.CollectorsQuest);
			candidatesProbabilities.Add(specialSpaceQuest, num);
		}
		// Delivery is offered only with no active job, more than one revealed sector, so a
		// destination elsewhere can exist, and another system within engine range to deliver to.
		if (!game.GetInventory().Delivery.IsActive() && game.GetRevealedSectorCount() > 1 &&
			game.galaxy.OpenSectorsDijkstra(game.GetPlayerStarSystem(), game.GetEnginePowerWithBonuses()).Values.Any(d => d != 0 && d != int.MaxValue))
		{
			candidatesProbabilities.Add(GetSpecialSpaceQuest(SpecialQuestType.DeliveryQuest), (float)deliveryQuestProbability);
		}
		questForRandomSelect.Clear();
		for (int i = 0; i < quests.Count; i++)
		{
			EventQuest eventQuest = quests[i];
			if (eventQuest.activityType != RandomEventActivityType.Hint)
			{
				questForRandomSelect.Add(eventQuest);
			}
		}
		// Hints are only added while the messenger has unseen hints, and only the least-shown
		// ones, so hints rotate evenly.
		float probability2 = 0f;
		if (flag)
		{
			int num2 = int.MaxValue;
			int num3 = 0;
			float num4 = 0f;
			for (int j = 0; j < quests.Count; j++)
			{
				EventQuest eventQuest2 = quests[j];
				if (eventQuest2.activityType == RandomEventActivityType.Hint)
				{
					num4 += eventQuest2.probability;
					int timesOccured = GetTimesOccured(eventQuest2);
					if (timesOccured < num2)
					{
						num2 = timesOccured;
						num3 = 1;
					}
					else if (timesOccured == num2)
					{
						num3++;
					}
				}
			}
			for (int k = 0; k < quests.Count; k++)
			{
				EventQuest eventQuest3 = quests[k];
				if (eventQuest3.activityType == RandomEventActivityType.Hint)
				{
					int timesOccured2 = GetTimesOccured(eventQuest3);
					if (timesOccured2 == num2)
					{
						questForRandomSelect.Add(eventQuest3);
					}
				}
			}
			// Every least-shown hint gets the total hint weight divided among them. Example: hints
			// of weight 10 and 20, two tied at the minimum, each gets 15.
			probability2 = num4 / num3;
		}
		PlayerParams innerParams = game.GetInnerParams();
		for (int l = 0; l < questForRandomSelect.Count; l++)
		{
			EventQuest eventQuest4 = questForRandomSelect[l];
			if (!eventQuest4.quest.CheckStartingParams(innerParams))
			{
				continue;
			}
			int timesOccured3 = GetTimesOccured(eventQuest4);
			// Normal events stop after timesCanOccure occurrences; UntilSuccess events stop after
			// their latest run succeeded.
			if (eventQuest4.type == RandomEventType.Ordinary && timesOccured3 >= eventQuest4.timesCanOccure)
			{
				continue;
			}
			bool flag2 = lastTimeWasSuccess.ContainsKey(eventQuest4.questName) && lastTimeWasSuccess[eventQuest4.questName];
			if (eventQuest4.type == RandomEventType.UntilSuccess && flag2)
			{
				continue;
			}
			// Never repeats the immediately previous event.
			if (eventQuest4.questName == last) {
				continue;
			}
			if (eventQuest4.activityType == RandomEventActivityType.Hint) {
				candidatesProbabilities.Add(eventQuest4, probability2);
			} else {
				if (eventQuest4.activityType == RandomEventActivityType.Combat)
				{
					int pirateDefenceRate = game.ExportParams().PirateDefenceRate;
					float value = UnityEngine.Random.value;
					// Pirate defence can veto a combat event. Example: defence 30 and attack rate
					// 1 drop combat when the roll is below 0.3.
					if (value * game.GetEnemyAttackRate() < pirateDefenceRate / 100f)
					{
						continue;
					}
				}
				if (eventQuest4.probability <= 0f)
				{
					continue;
				}
				candidatesProbabilities.Add(eventQuest4, eventQuest4.probability);
			}
		}
		
		if (candidatesProbabilities.Count == 0)
		{
			return false;
		}
		// Checked after building candidates, so history and hint bookkeeping run even when no
		// event fires.
		if (UnityEngine.Random.value > probability)
		{
			return false;
		}
		SpaceQuest spaceQuest = ReturnRandomEvent();
		questName = spaceQuest.questName;
		// With loan debt a fight has an even chance of each attacker value 1 or 0; otherwise it is
		// always Pirate.
		if (questName == "Fight" && num > 0f)
		{
			int num6;
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				num6 = 1;
			}
			else
			{
				num6 = 0;
			}
			int num5 = num6;
			attackerType = (AttackerType)num5;
		}
		else
		{
			attackerType = AttackerType.Pirate;
		}
		return true;
	}

	private int GetTimesOccured(EventQuest questCandidate)
	{
		return timesOccured.ContainsKey(questCandidate.questName) ? timesOccured[questCandidate.questName] : 0;
	}

	/// <summary>
	/// num is 1-based and clamped to the list, so 0 or too large values return the first or last
	/// messenger quest.
	/// </summary>
	public string GetMessengerEventQuestName(int num)
	{
		num = Mathf.Clamp(num - 1, 0, messengerQuests.Count - 1);
		SpaceQuest spaceQuest = messengerQuests[num];
		return spaceQuest.GetTextAsset(lang).name;
	}

	/// <summary>
	/// Returns the Russian asset name regardless of language, unlike GetBaseQuest.
	/// </summary>
	public string GetBaseQuestName(SpaceBase spaceBase)
	{
		for (int i = 0; i < baseQuests.Count; i++)
		{
			BaseQuest baseQuest = baseQuests[i];
			if (baseQuest.baseType == spaceBase.baseType)
			{
				return baseQuest.textAsset.name;
			}
		}
		return null;
	}

	/// <summary>
	/// Creates a fresh Quest per call so station variables never leak between visits; returns null
	/// for a base type with no entry.
	/// </summary>
	public QuestPlayer.Quest GetBaseQuest(SpaceBase spaceBase, StimulantController stimulantController)
	{
		for (int i = 0; i < baseQuests.Count; i++)
		{
			BaseQuest baseQuest = baseQuests[i];
			if (baseQuest.baseType == spaceBase.baseType)
			{
				TextAsset textAsset = baseQuest.GetTextAsset(lang);
				QuestPlayer.Quest quest = new QuestPlayer.Quest(textAsset.name, textAsset.bytes);
				quest.vars.SetStationName(spaceBase.GetTranslation());
				if (spaceBase.baseType == BaseType.MedicalCenter)
				{
					StimulantController.MedicalCenterData medicalCenterData = stimulantController.GetMedicalCenterData(spaceBase);
					quest.vars.SetStimulantOne(StringExtensions.GetTranslation(medicalCenterData.firstStimulantName, true));
					quest.vars.SetStimulantTwo(StringExtensions.GetTranslation(medicalCenterData.secondStimulantName, true));
					quest.vars.SetStimulantOneDescription(StringExtensions.GetTranslation(medicalCenterData.firstStimulantName + "Desc", true));
					quest.vars.SetStimulantTwoDescription(StringExtensions.GetTranslation(medicalCenterData.secondStimulantName + "Desc", true));
				}
				Game game = Singleton<GameController>.Instance.Game;
				if (spaceBase.baseType == BaseType.ScienceBase)
				{
					// Science base data is refreshed before reading so the offered upgrade stats
					// match the current ship.
					game.upgradeController.UpdateSpaceBaseData(game, spaceBase);
					UpgradeController.ScienceBaseData scienceBaseData = game.upgradeController.GetScienceBaseData(spaceBase);
					int enginePower = game.GetEnginePower(scienceBaseData.engineUpgradeLevel, Game.GetEngineDiff(scienceBaseData));
					int maxFuelByEnginePower = Game.GetMaxFuelByEnginePower(enginePower);
					int maxStructure = game.GetMaxStructure(scienceBaseData.hullUpgradeLevel, Game.GetMaxStructureDiff(scienceBaseData));
					quest.vars.SetUpgradeData(game.EnginePower, game.MaxFuel, game.MaxStructure, enginePower, maxFuelByEnginePower, maxStructure);
				}
				Sector nextHiddenAdjacentSector = game.GetNextHiddenAdjacentSector();
				if (nextHiddenAdjacentSector != null)
				{
					string translationText = LeanLocalization.GetTranslationText(nextHiddenAdjacentSector.name.ToString());
					quest.vars.SetSectorMap(translationText);
				}
				return quest;
			}
		}
		return null;
	}

	/// <summary>
	/// Weighted pick: a roll in [0, total] walks the cumulative weights. Example: weights 25 and
	/// 75, roll 30 selects the second.
	/// </summary>
	private SpaceQuest ReturnRandomEvent()
	{
		float num = 0f;
		foreach (KeyValuePair<SpaceQuest, float> keyValuePair in candidatesProbabilities)
		{
			num += keyValuePair.Value;
		}
		float num2 = UnityEngine.Random.Range(0f, num);
		float num3 = 0f;
		SpaceQuest result = null;
		foreach (KeyValuePair<SpaceQuest, float> keyValuePair2 in candidatesProbabilities)
		{
			result = keyValuePair2.Key;
			num3 += keyValuePair2.Value;
			if (num3 >= num2)
			{
				return keyValuePair2.Key;
			}
		}
		// Returns the last key if float rounding leaves the roll above the final cumulative sum.
		return result;
	}

	private void UpdateTimesOccured(out string last)
	{
		// Counts occurrences per name and reports the most recent event name, or null when there
		// is no history.
		timesOccured.Clear();
		lastTimeWasSuccess.Clear();
		List<SpaceEventResult> occuredSpaceEventNames = Singleton<GameController>.Instance.Game.GetOccuredSpaceEventNames();
		for (int i = 0; i < occuredSpaceEventNames.Count; i++)
		{
			SpaceEventResult spaceEventResult = occuredSpaceEventNames[i];
			timesOccured[spaceEventResult.name] = (timesOccured.ContainsKey(spaceEventResult.name) ? (timesOccured[spaceEventResult.name] + 1) : 1);
			lastTimeWasSuccess[spaceEventResult.name] = spaceEventResult.success;
		}
		last = ((occuredSpaceEventNames.Count <= 0) ? null : occuredSpaceEventNames[occuredSpaceEventNames.Count - 1].name);
	}

	public QuestPlayer.Quest GetTutorialBaseQuest(SpaceBase spaceBase)
	{
		SpecialSpaceQuest specialSpaceQuest = GetSpecialSpaceQuest(SpecialQuestType.TutorialBaseQuest);
		QuestPlayer.Quest quest = new QuestPlayer.Quest(specialSpaceQuest.GetTextAsset(lang).name, specialSpaceQuest.GetTextAsset(lang).bytes);
		quest.vars.SetStationName(spaceBase.GetTranslation());
		Game game = Singleton<GameController>.Instance.Game;
		Sector nextHiddenAdjacentSector = game.GetNextHiddenAdjacentSector();
		if (nextHiddenAdjacentSector != null)
		{
			string translationText = LeanLocalization.GetTranslationText(nextHiddenAdjacentSector.name.ToString());
			quest.vars.SetSectorMap(translationText);
		}
		return quest;
	}

	public string GetTutorialEventQuestName()
	{
		// Uses the game's language directly rather than the cached lang, so it works before
		// SetLanguage has run.
		return GetSpecialSpaceQuest(SpecialQuestType.TutorialEventQuest).GetTextAsset(Singleton<GameController>.Instance.Game.language).name;
	}

	public string GetPreFinalQuestNameFirstTry() {
		return GetSpecialSpaceQuest(SpecialQuestType.PrefinalQuestFirstTry).GetTextAsset(lang).name;
	}

	public string GetPreFinalQuestNameSubsequentTry() {
		return GetSpecialSpaceQuest(SpecialQuestType.PrefinalQuestSubsequentTry).GetTextAsset(lang).name;
	}

	public string GetPostMessengerEvent(int index) {
		return postMessengerQuests[index].GetTextAsset(lang).name;
	}

	/// <summary>
	/// Quests are parsed only when the Space scene loads, using the saved game language.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		if (SceneManager.GetActiveScene().name == "Space")
		{
			SetLanguage(Singleton<GameController>.Instance.Game.language);
		}
	}

	public QuestPlayer.Quest GetQuestWithoutProcessing(string questName)
	{
		QuestPlayer.Quest result = null;
		RandomEventActivityType type = RandomEventActivityType.Random;
		FindByQuestName(allQuests, questName, ref result, ref type);
		return result;
	}
}
