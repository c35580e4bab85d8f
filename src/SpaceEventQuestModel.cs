/*
 * Holds the quest assets used as space events, base visits, messenger steps and special quests,
 * and builds QuestPlayer quests from them in the current language. SetLanguage, called when the
 * Space scene loads, parses every cached quest. GetRandomSpaceEvent then rebuilds occurrence
 * counts from the game's event history and gathers weighted candidates from loan debt, delivery
 * availability, the event quests and least-seen hints. It picks one by weighted roll. GetByName
 * returns a cached quest by name, and for the delivery quest it first creates or reads the
 * delivery job and fills its variables. Base quests are built fresh on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lean;
using QuestPlayer;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpaceEventQuestModel : Singleton<SpaceEventQuestModel>
{
	/// <summary>
	/// This is a relative weight in the roulette, not a percentage. It is compared with the other
	/// candidates' probabilities and with the collectors weight.
	/// </summary>
	public int deliveryQuestProbability = 25;

	public List<EventQuest> quests;

	public List<BaseQuest> baseQuests;

	public List<SpaceQuest> messengerQuests;

	public List<SpaceQuest> postMessengerQuests;

	public List<SpecialSpaceQuest> otherQuests;

	/// <summary>
	/// Makes the first SetLanguage call load quests even when the requested language equals lang's
	/// default value.
	/// </summary>
	private bool languageSet;
	private Language lang;

	/// <summary>
	/// Built in Awake from all four quest lists. The entries are the same objects, since they are
	/// classes derived from SpaceQuest, so quests loaded later by LoadQuests are visible through
	/// this list for name lookups.
	/// </summary>
	private readonly List<SpaceQuest> allQuests = new List<SpaceQuest>();

	/// <summary>
	/// Candidate quest to roulette weight, cleared and refilled on each GetRandomSpaceEvent call.
	/// </summary>
	private readonly Dictionary<SpaceQuest, float> candidatesProbabilities = new Dictionary<SpaceQuest, float>();

	/// <summary>
	/// Both are keyed by quest name and rebuilt from the game's history by UpdateTimesOccured.
	/// lastTimeWasSuccess keeps the result of the latest occurrence of each name.
	/// </summary>
	private readonly Dictionary<string, int> timesOccured = new Dictionary<string, int>();
	private readonly Dictionary<string, bool> lastTimeWasSuccess = new Dictionary<string, bool>();

	/// <summary>
	/// Reused scratch list: every non-hint event quest, plus the hint quests seen the fewest times.
	/// </summary>
	private List<EventQuest> questForRandomSelect = new List<EventQuest>();

	[Serializable]
	public struct BaseQuest
	{
		public BaseType baseType;
		public TextAsset textAsset;
		public TextAsset textAssetEng;

		/// <summary>
		/// Russian selects textAsset; every other language selects textAssetEng.
		/// </summary>
		public TextAsset GetTextAsset(Language language)
		{
			if (language == Language.Russian)
			{
				return textAsset;
			}
			return textAssetEng;
		}
	}

	public SpaceEventQuestModel()
	{
	}

	public void SetLanguage(Language language)
	{
		// Reparsing every quest is skipped when the language is unchanged after a first load.
		if (lang == language && languageSet)
		{
			return;
		}
		lang = language;
		languageSet = true;
		LoadQuests();
	}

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
	/// Parses each quest in all four lists from the asset for lang and stores the asset name as
	/// questName. Name lookups and random events depend on this having run.
	/// </summary>
	private void LoadQuests()
	{
		for (int i = 0; i < quests.Count; i++)
		{
			EventQuest eventQuest = quests[i];
			eventQuest.quest = new QuestPlayer.Quest(eventQuest.GetTextAsset(lang).name, eventQuest.GetTextAsset(lang).bytes);
			eventQuest.questName = eventQuest.GetTextAsset(lang).name;
		}
		for (int i = 0; i < messengerQuests.Count; i++)
		{
			SpaceQuest spaceQuest = messengerQuests[i];
			spaceQuest.quest = new QuestPlayer.Quest(spaceQuest.GetTextAsset(lang).name, spaceQuest.GetTextAsset(lang).bytes);
			spaceQuest.questName = spaceQuest.GetTextAsset(lang).name;
		}
		for (int i = 0; i < postMessengerQuests.Count; i++)
		{
			SpaceQuest spaceQuest = postMessengerQuests[i];
			spaceQuest.quest = new QuestPlayer.Quest(spaceQuest.GetTextAsset(lang).name, spaceQuest.GetTextAsset(lang).bytes);
			spaceQuest.questName = spaceQuest.GetTextAsset(lang).name;
		}
		for (int i = 0; i < otherQuests.Count; i++)
		{
			SpecialSpaceQuest specialSpaceQuest = otherQuests[i];
			specialSpaceQuest.quest = new QuestPlayer.Quest(specialSpaceQuest.GetTextAsset(lang).name, specialSpaceQuest.GetTextAsset(lang).bytes);
			specialSpaceQuest.questName = specialSpaceQuest.GetTextAsset(lang).name;
		}
	}

	/// <summary>
	/// Searches allQuests by name. If there is no match, quest stays null and the activity type
	/// stays Random. For the delivery quest, the delivery variables are written into the cached
	/// quest before it is returned.
	/// </summary>
	public void GetByName(string questName, out QuestPlayer.Quest quest, out RandomEventActivityType randomEventActivityType)
	{
		quest = null;
		randomEventActivityType = RandomEventActivityType.Random;
		FindByQuestName(allQuests, questName, ref quest, ref randomEventActivityType);
		if (questName == GetSpecialSpaceQuest(SpecialQuestType.DeliveryQuest).questName)
		{
			UpdateDeliveryVars(quest);
		}
	}

	/// <summary>
	/// When there is no active delivery and the stored origin is not the player's system, a new job
	/// is created. Its destination is the farthest reachable system in a random sample, and its
	/// duration and reward come from that distance. In every case, the quest variables are then
	/// filled from the current delivery job.
	/// </summary>
	private static void UpdateDeliveryVars(QuestPlayer.Quest quest)
	{
		Game game = Singleton<GameController>.Instance.Game;
		Delivery delivery = game.GetInventory().Delivery;
		if (!delivery.IsActive() && delivery.originStarSystem != game.GetPlayerStarSystem())
		{
			Dictionary<StarSystem, int> distances = game.galaxy.OpenSectorsDijkstra(game.GetPlayerStarSystem(), game.GetEnginePowerWithBonuses());
			KeyValuePair<StarSystem, int>[] systemDistances = distances.ToArray();
			int maxDistance = 0;
			StarSystem destination = null;
			// Example: 12 systems in range gives 4 random picks. Zero distances (such as the start
			// system itself) and int.MaxValue (unreachable) are ignored, and the largest remaining
			// distance wins.
			int sampleCount = systemDistances.Length / 3;
			for (int i = 0; i < sampleCount; i++)
			{
				KeyValuePair<StarSystem, int> keyValuePair = systemDistances.PickRandomItem();
				if (keyValuePair.Value != 0 && keyValuePair.Value != int.MaxValue)
				{
					if (keyValuePair.Value > maxDistance)
					{
						destination = keyValuePair.Key;
						maxDistance = keyValuePair.Value;
					}
				}
			}
			// Fallback scans all systems for the farthest reachable one; one exists, as
			// GetRandomSpaceEvent offers a delivery only then.
			if (destination == null)
			{
				foreach (KeyValuePair<StarSystem, int> keyValuePair in systemDistances)
				{
					if (keyValuePair.Value != 0 && keyValuePair.Value != int.MaxValue && keyValuePair.Value > maxDistance)
					{
						destination = keyValuePair.Key;
						maxDistance = keyValuePair.Value;
					}
				}
			}
			int duration;
			int deliveryBaseReward;
			GetDeliveryBaseValues(maxDistance, out duration, out deliveryBaseReward);
			delivery.Update(destination, game.GetPlayerStarSystem(), duration, deliveryBaseReward);
		}
		// The destination text is formatted from the translated system name and the translated
		// sector name.
		string destinationText = string.Format(StringExtensions.GetTranslation("deliveryDestinationFormat", true), StringExtensions.GetTranslation(delivery.destinationStarSystem.name, true), StringExtensions.GetTranslation(delivery.destinationStarSystem.sector.name.ToString(), true));
		quest.vars.SetDeliveryToStar(destinationText);
		quest.vars.SetDeliveryFromStar(StringExtensions.GetTranslation(delivery.originStarSystem.name, true));
		quest.vars.SetDeliveryDays(delivery.remainingDuration);
	}

	/// <summary>
	/// Example: distance 40 gives duration ceil(52) = 52, distanceSteps 2, reward ceil(52*35*r) with r in
	/// [1.6, 1.8), i.e. about 2912 to 3276. Each 20 distance units raise the multiplier by 0.15.
	/// </summary>
	private static void GetDeliveryBaseValues(int distance, out int duration, out int deliveryBaseReward)
	{
		duration = Mathf.CeilToInt(distance * 1.3f);
		int distanceSteps = distance / 20;
		deliveryBaseReward = Mathf.CeilToInt(duration * 35 * UnityEngine.Random.Range(1.3f + distanceSteps * 0.15f, 1.5f + distanceSteps * 0.15f));
	}

	/// <summary>
	/// Returns the first quest with a matching name; later duplicates are never reached.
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

	/// <summary>
	/// Returns the first quest of the given special type, or null if the list has none.
	/// </summary>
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
	/// Returns false with a null name when no candidate qualifies, or when a roll of Random.value
	/// exceeds probability. Otherwise it returns the picked quest's name and an attacker type. The
	/// candidate list is always fully built, consuming random values for combat rolls, before the
	/// probability gate is checked.
	/// </summary>
	public bool GetRandomSpaceEvent(float probability, out string questName, out AttackerType attackerType)
	{
		questName = null;
		attackerType = AttackerType.None;
		string lastEventName;
		UpdateTimesOccured(out lastEventName);
		Game game = Singleton<GameController>.Instance.Game;
		bool hasUnseenHints = game.currentMessenger.HasUnseenCommonHints();
		candidatesProbabilities.Clear();
		// Example: a loan penalty percent of 10 and an enemy attack rate of 1 give a weight of 30;
		// with no penalty the collectors quest is not a candidate.
		float collectorsProbability = game.GetInventory().LoanBonus.GetLoanPenaltyPercent()*3 * game.GetEnemyAttackRate();
		if (collectorsProbability > 0f)
		{
			SpecialSpaceQuest specialSpaceQuest = GetSpecialSpaceQuest(SpecialQuestType.CollectorsQuest);
			candidatesProbabilities.Add(specialSpaceQuest, collectorsProbability);
		}
		// Delivery is offered only with no active job, more than one revealed sector, so a
		// destination elsewhere can exist, and another system within engine range to deliver to.
		if (!game.GetInventory().Delivery.IsActive() && game.GetRevealedSectorCount() > 1 &&
			game.galaxy.OpenSectorsDijkstra(game.GetPlayerStarSystem(), game.GetEnginePowerWithBonuses()).Values.Any(d => d != 0 && d != int.MaxValue))
		{
			candidatesProbabilities.Add(GetSpecialSpaceQuest(SpecialQuestType.DeliveryQuest), deliveryQuestProbability);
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
		float hintProbability = 0f;
		if (hasUnseenHints)
		{
			int minHintTimesOccured = int.MaxValue;
			int minHintCount = 0;
			float hintProbabilitySum = 0f;
			for (int i = 0; i < quests.Count; i++)
			{
				EventQuest eventQuest = quests[i];
				if (eventQuest.activityType == RandomEventActivityType.Hint)
				{
					hintProbabilitySum += eventQuest.probability;
					int questTimesOccured = GetTimesOccured(eventQuest);
					if (questTimesOccured < minHintTimesOccured)
					{
						minHintTimesOccured = questTimesOccured;
						minHintCount = 1;
					}
					else if (questTimesOccured == minHintTimesOccured)
					{
						minHintCount++;
					}
				}
			}
			for (int i = 0; i < quests.Count; i++)
			{
				EventQuest eventQuest = quests[i];
				if (eventQuest.activityType == RandomEventActivityType.Hint)
				{
					int questTimesOccured = GetTimesOccured(eventQuest);
					if (questTimesOccured == minHintTimesOccured)
					{
						questForRandomSelect.Add(eventQuest);
					}
				}
			}
			// Each least-seen hint gets an equal share of all hint weights, so together they keep
			// the whole hint weight. Example: three hints of weight 2 (sum 6), two of them seen 0
			// times, gives each of those two a weight of 3.
			hintProbability = hintProbabilitySum / minHintCount;
		}
		PlayerParams innerParams = game.GetInnerParams();
		for (int i = 0; i < questForRandomSelect.Count; i++)
		{
			EventQuest eventQuest = questForRandomSelect[i];
			if (!eventQuest.quest.CheckStartingParams(innerParams))
			{
				continue;
			}
			int questTimesOccured = GetTimesOccured(eventQuest);
			// Ordinary quests stop once they have occurred timesCanOccure times, counted from the
			// history.
			if (eventQuest.type == RandomEventType.Ordinary && questTimesOccured >= eventQuest.timesCanOccure)
			{
				continue;
			}
			// UntilSuccess quests drop out only when their latest run succeeded.
			bool lastRunSucceeded = lastTimeWasSuccess.ContainsKey(eventQuest.questName) && lastTimeWasSuccess[eventQuest.questName];
			if (eventQuest.type == RandomEventType.UntilSuccess && lastRunSucceeded)
			{
				continue;
			}
			// The event that happened last is never offered twice in a row.
			if (eventQuest.questName == lastEventName) {
				continue;
			}
			if (eventQuest.activityType == RandomEventActivityType.Hint) {
				candidatesProbabilities.Add(eventQuest, hintProbability);
			} else {
				if (eventQuest.activityType == RandomEventActivityType.Combat)
				{
					int pirateDefenceRate = game.ExportParams().PirateDefenceRate;
					float roll = UnityEngine.Random.value;
					// Example: with a pirate defence rate of 30 and an attack rate of 1, a combat
					// quest is dropped when the roll is below 0.3, so about 30% of the time. A
					// higher attack rate makes it harder to drop.
					if (roll * game.GetEnemyAttackRate() < pirateDefenceRate / 100f)
					{
						continue;
					}
				}
				if (eventQuest.probability <= 0f)
				{
					continue;
				}
				candidatesProbabilities.Add(eventQuest, eventQuest.probability);
			}
		}
		
		if (candidatesProbabilities.Count == 0)
		{
			return false;
		}
		if (UnityEngine.Random.value > probability)
		{
			return false;
		}
		SpaceQuest spaceQuest = ReturnRandomEvent();
		questName = spaceQuest.questName;
		// With loan debt a fight has an even chance of a Pirate or a Collector attacker; otherwise
		// it is always Pirate.
		if (questName == "Fight" && collectorsProbability > 0f)
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				attackerType = AttackerType.Pirate;
			}
			else
			{
				attackerType = AttackerType.Collector;
			}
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
	/// num counts from 1 and is clamped to the list. Example: with 5 messenger quests, 0 gives
	/// index 0 and 9 gives index 4.
	/// </summary>
	public string GetMessengerEventQuestName(int num)
	{
		num = Mathf.Clamp(num - 1, 0, messengerQuests.Count - 1);
		SpaceQuest spaceQuest = messengerQuests[num];
		return spaceQuest.GetTextAsset(lang).name;
	}

	public string GetBaseQuestName(SpaceBase spaceBase)
	{
		for (int i = 0; i < baseQuests.Count; i++)
		{
			BaseQuest baseQuest = baseQuests[i];
			if (baseQuest.baseType == spaceBase.baseType)
			{
				// The name comes from the textAsset field directly, not from GetTextAsset(lang).
				return baseQuest.textAsset.name;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a new quest for the first base entry matching the base type and fills its variables.
	/// These are the station name; for medical centers, the two stimulant names and descriptions
	/// (name plus "Desc" as the translation key); for science bases, current and upgraded stats;
	/// and the next hidden adjacent sector when there is one. Returns null if no entry matches.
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
					// The base data is refreshed first so that the upgrade levels read next are
					// current. The quest receives the ship's present engine power, fuel and
					// structure next to the values those levels would give.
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
	/// Weighted roulette: roll in [0, total] and return the first entry whose running sum reaches
	/// it. Example: weights 25, 10 and 5 give a total of 40; a roll of 30 passes 25, reaches 35,
	/// and picks the second entry.
	/// </summary>
	private SpaceQuest ReturnRandomEvent()
	{
		float totalProbability = 0f;
		foreach (KeyValuePair<SpaceQuest, float> keyValuePair in candidatesProbabilities)
		{
			totalProbability += keyValuePair.Value;
		}
		float roll = UnityEngine.Random.Range(0f, totalProbability);
		float cumulativeProbability = 0f;
		SpaceQuest result = null;
		foreach (KeyValuePair<SpaceQuest, float> keyValuePair in candidatesProbabilities)
		{
			result = keyValuePair.Key;
			cumulativeProbability += keyValuePair.Value;
			if (cumulativeProbability >= roll)
			{
				return keyValuePair.Key;
			}
		}
		return result;
	}

	/// <summary>
	/// Rebuilds both lookups from the full history on every call, so they follow the game's saved
	/// list rather than local updates. lastEventName is the final entry's name, or null for an
	/// empty history.
	/// </summary>
	private void UpdateTimesOccured(out string lastEventName)
	{
		timesOccured.Clear();
		lastTimeWasSuccess.Clear();
		List<SpaceEventResult> occuredSpaceEventNames = Singleton<GameController>.Instance.Game.GetOccuredSpaceEventNames();
		for (int i = 0; i < occuredSpaceEventNames.Count; i++)
		{
			SpaceEventResult spaceEventResult = occuredSpaceEventNames[i];
			timesOccured[spaceEventResult.name] = (timesOccured.ContainsKey(spaceEventResult.name) ? (timesOccured[spaceEventResult.name] + 1) : 1);
			lastTimeWasSuccess[spaceEventResult.name] = spaceEventResult.success;
		}
		lastEventName = ((occuredSpaceEventNames.Count <= 0) ? null : occuredSpaceEventNames[occuredSpaceEventNames.Count - 1].name);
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
		// Uses the game's language setting instead of the cached lang.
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
	/// Unity calls this after each scene load; quests are (re)loaded only when the active scene is
	/// named "Space".
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		if (SceneManager.GetActiveScene().name == "Space")
		{
			SetLanguage(Singleton<GameController>.Instance.Game.language);
		}
	}

	/// <summary>
	/// Same lookup as GetByName, but it never creates or fills delivery data.
	/// </summary>
	public QuestPlayer.Quest GetQuestWithoutProcessing(string questName)
	{
		QuestPlayer.Quest result = null;
		RandomEventActivityType type = RandomEventActivityType.Random;
		FindByQuestName(allQuests, questName, ref result, ref type);
		return result;
	}
}
