/*
 * Holds the whole state of one playthrough: player data (money, fuel, hull structure, luck), the
 * galaxy, the chain of messengers, the bonus inventory and the quest that is running. The property
 * setters clamp values into their ranges and raise change events for listeners. Jump and Teleport
 * move the player, advance the date and hand control to the active game mode (normal or tutorial).
 * Quests exchange values with the game in a round trip: ExportParams sends prices, flags and
 * stats, and UpdatePlayerParams applies what the quest changed. FinishQuest then picks the
 * follow-up quest, such as prison, debt penalty or the final episode. SetConstProvider and
 * SetClassData must run before any price, structure, engine or luck calculation, because those
 * read constProvider and classData without null checks.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Bonuses;
using Assets.Scripts.Game.Bonuses.Stimulants;
using FullSerializer;
using QuestPlayer;
using UnityEngine;
using StringExtensions = QuestPlayer.StringExtensions;

/// <summary>
/// The fsObject attribute lets FullSerializer save and load this class.
/// </summary>
[fsObject]
public class Game
{
  /// <summary>
  /// Base credits per unit of fuel. GetFuelPrice scales it by the stimulant globalPriceBonus; a
  /// bonus of -0.2 gives 35 * 0.8 = 28 per unit.
  /// </summary>
  public const int FuelPrice = 35;
  public const float EventProbabilityAfterJump = 0.5f;
  public const float EventProbabilityAfterScan = 1f;
  public const int DaysBetweenLoanDataUpdate = 80;
  public const int DaysBetweenStimulantsUpdate = 80;
  /// <summary>
  /// StartFinalQuest starts the quest with this name, and FinishQuest counts its lost attempts.
  /// </summary>
  public const string FinalQuestName = "Episode07c";
  public const string UnexpectedArrestQuestName = "UnexpectedArrest";
  public const string PrisonQuestName = "Prison";
  public const string PrisonCompensationQuestName = "Compensation";
  public const string PrisonJailbreakCompensationQuestName = "CompensationJailbreak";
  /// <summary>
  /// The number of stimulants the player may hold at once before bonuses. Each active stimulant's
  /// stimulantCountBonus is added on top in UpdateExtParamsWithStimulantData.
  /// </summary>
  public const int DefaultMaxStimulantCount = 2;
  public const string IntroQuestName = "Episode00";
  public const string AfterFinalQuestName = "Outro";
  public int version = 1;

  public Language language;
  public DateTime date;
  public int days;
  public Galaxy galaxy;
  public PlayerData playerData;
  /// <summary>
  /// FinishQuest appends one entry per finished space quest, holding the quest name and whether it
  /// was won.
  /// </summary>
  public List<SpaceEventResult> occurredSpaceEventNames = new List<SpaceEventResult>();
  public Inventory inventory = new Inventory();
  public LoanController loanController = new LoanController();
  public StimulantController stimulantController = new StimulantController();
  public UpgradeController upgradeController = new UpgradeController ();
  /// <summary>
  /// The first entry becomes the starting currentMessenger and the last entry is the final
  /// location. GetMessengerCount and GetVisitedMessengerCount leave that last entry out.
  /// </summary>
  public List<MessengerData> messengers;
  /// <summary>
  /// The messenger the player is meant to find next. ScanCurrentSystem moves it to the next
  /// unvisited entry, so it ends on the final location once all regular messengers are visited. It
  /// is null only when no entry is unvisited.
  /// </summary>
  public MessengerData currentMessenger;
  public MessengerData finalLocation;
  public Hint lastHint;
  public GameMode gameMode;
  public int finalQuestFailedAttemptCount;
  public bool gameFinished;
  public string playerName;
  /// <summary>
  /// Chosen by the GameMode setter. Position, refuelling, jump targets, docking and after-jump
  /// handling are all delegated to it.
  /// </summary>
  public IGameMode currentGameMode;
  public GameModeNormal gameModeNormal;
  public GameModeTutorial gameModeTutorial;

  /// <summary>
  /// Set when a planetary quest is won. CheckSuccessfullyFinishedQuest clears it after paying
  /// lastQuestReward.
  /// </summary>
  private bool isJustSuccesfullyFinishedQuest;
  public int currentHintIndex;

  private QuestState questState;
  internal SpaceEventQuestModel spaceEventQuestModel;

  /// <summary>
  /// Null until SetConstProvider is called. Every structure, engine power and price formula reads
  /// it.
  /// </summary>
  private IConstProvider constProvider;
  /// <summary>
  /// A reusable buffer for QuestTextChanged, emptied with DeleteAll before each use.
  /// </summary>
  private readonly PlayerParams extParams = new PlayerParams();
  /// <summary>
  /// The stimulant durations last sent to the quest. UpdatePlayerParams treats a different value
  /// coming back from a medical-center quest as a purchase.
  /// </summary>
  private int lastStimulantOneDurationValue;
  private int lastStimulantTwoDurationValue;
  /// <summary>
  /// Holds -1 until the first post-messenger dialog. After that it holds the visited-messenger
  /// count at which the last dialog was shown.
  /// </summary>
  public int lastSeenPostMessengerDialog = -1;

  private bool isTeleportMode;
  /// <summary>
  /// Makes FireStateChangedEvent raise GameFinished(false) only once after structure reaches zero.
  /// </summary>
  private bool gameFinishedNotified;
  /// <summary>
  /// Fixed by StartCurrentSystemQuest when a planetary quest starts, so the payout does not follow
  /// later changes in completions or stimulants.
  /// </summary>
  public int lastQuestReward;
  public int fuelBoughtOverGame;
  public int moneyBeforeLastQuestStarted;

  /// <summary>
  /// These are fractional multipliers over the base hull and engine values; 0.1 means 10 percent
  /// more. They are set from science-base data when an upgrade is bought.
  /// </summary>
  public float maxStructureDiff;
  public float engineDiff;

  public string lastPlanetaryQuestName;
  private bool isJustDelayedDelivery;
  /// <summary>
  /// Shared empty list that GetHints returns when there is no current messenger, so callers never
  /// receive null.
  /// </summary>
  private readonly List<string> emptyStringList = new List<string>();
  private CharacterClassData classData;
  /// <summary>
  /// A scratch list that inventory.GetStimulantBonuses fills in UpdateExtParamsWithStimulantData.
  /// </summary>
  private readonly List<StimulantBonus> activeStimulantBonuses = new List<StimulantBonus>();

  /// <summary>
  /// Leaves every other field at its default and only attaches the shared space-event model. Mode
  /// objects, constProvider and classData must be set afterwards.
  /// </summary>
  public Game()
  {
    spaceEventQuestModel = Singleton<SpaceEventQuestModel>.Instance;
  }

  /// <summary>
  /// Creates a new game. Both mode objects must exist before GameMode is assigned, because the
  /// setter picks one of them. When messengers is null, currentMessenger and finalLocation stay
  /// null.
  /// </summary>
  public Game(Language language, string playerName, PlayerData playerData, Galaxy galaxy, DateTime dateTime, List<MessengerData> messengers, StarSystem tutorialQuestSystem)
  {
    this.language = language;
    this.playerName = playerName;
    this.playerData = playerData;
    this.galaxy = galaxy;
    date = dateTime;
    this.messengers = messengers;
    if (messengers != null)
    {
      currentMessenger = messengers[0];
      finalLocation = messengers[messengers.Count - 1];
      // This flag excludes the last messenger from the messenger search in ScanCurrentSystem and
      // selects the final-battle branch in StartMessengerEvent.
      finalLocation.isFinalBattle = true;
    }
    gameModeNormal = new GameModeNormal(this);
    gameModeTutorial = new GameModeTutorial(this, tutorialQuestSystem);
    // Goes through the property, not the field, so currentGameMode gets set. If the field's
    // default value differs from NotSet, the intro quest also starts here.
    GameMode = GameMode.NotSet;
    CreateInventory();
    spaceEventQuestModel = Singleton<SpaceEventQuestModel>.Instance;
  }

  // Events

  public event Action PositionChanged;

  public event Action FuelChanged;

  public event Action MoneyChanged;

  public event Action StructureChanged;

  public event Action LuckChanged;

  public event Action JumpRadiusChanged;

  public event Action CurrentSystemQuestStatusChanged;

  public event Action<StarSystem, ScanState> SystemScanStateChanged;

  public event Action GameStateChanged;

  public event Action<bool> GameFinished;

  public event Action<Sector> SectorVisibilityChanged;

  public event QuestStartedDelegate QuestStarted;

  public event QuestFinishedDelegate QuestFinished;

  public event Action<int> TeleportCountChanged;

  public event Action<int> DateChanged;

  public event Action<bool> TeleportModeChanged;

  public event Action RunningQuestStateChanged;

  public event Action HintsCleared;

  public event Action<string> HintAdded;

  public event Action<string, Action> ModalNotificationWithCallbackCreated;

  public event Action QuestChanged;

  public event Action MessengerVisited;

  public event Action GameModeChanged;

  public event Action JumpFinished;

  public event Action<StarSystem> FinalLocationDiscovered;

  public event Action PlayerFinishedTutorial;

  public event Action RepairedShip;
  public event Action Teleported;
  public event Action<int> FuelBoughtOverGameChanged;
  public event Action EquipmentLevelChanged;

  /// <summary>
  /// Stored structure always stays within 0 to playerData.MaxStructure. For example, with a maximum
  /// of 100, setting 120 stores 100 and setting -5 stores 0.
  /// </summary>
  public int Structure
  {
    get { return playerData.Structure; }
    set
    {
      var prevStructure = playerData.Structure;
      playerData.Structure = Mathf.Clamp(value, 0, playerData.MaxStructure);
      if (playerData.Structure != prevStructure)
      {

        FireStructureChangedEvent();
      }

      // RepairedShip fires only while a quest is running and only when structure went up after
      // clamping.
      if (QuestState != null && playerData.Structure > prevStructure && RepairedShip != null)
      {
        RepairedShip();
      }
    }
  }

  private void FireStructureChangedEvent()
  {
    if (StructureChanged != null)
      StructureChanged();
  }

  /// <summary>
  /// Money has a lower bound of 0 and no upper bound. Setting -50 stores 0, and no event fires if
  /// the stored value did not change.
  /// </summary>
  public int Money
  {
    get { return playerData.Money; }
    set
    {
      var prevMoney = playerData.Money;
      playerData.Money = Mathf.Max(0, value);
      if (prevMoney != playerData.Money)
      {
        FireMoneyChangedEvent();
      }
    }
  }

  private void FireMoneyChangedEvent()
  {
    if (MoneyChanged != null)
      MoneyChanged();
  }

  /// <summary>
  /// Fuel is clamped to 0 to MaxFuel. A change also raises JumpRadiusChanged, because GetJumpRadius
  /// depends on fuel.
  /// </summary>
  public int Fuel
  {
    get { return playerData.Fuel; }
    private set
    {
      var prevFuel = playerData.Fuel;
      playerData.Fuel = Mathf.Clamp(value, 0, MaxFuel);
      if (playerData.Fuel != prevFuel)
      {
        FireFuelChangedEvent();
        FireJumpRadiusChangedEvent();
      }
    }
  }

  private void FireJumpRadiusChangedEvent()
  {
    if (JumpRadiusChanged != null)
      JumpRadiusChanged();
  }

  private void FireFuelChangedEvent()
  {
    if (FuelChanged != null)
      FuelChanged();
  }

  public int MaxFuel
  {
    get { return GetMaxFuelByEnginePower(EnginePower); }
  }

  /// <summary>
  /// Tank size is 1.5 times engine power, rounded up. Power 7 gives 10.5, which becomes 11.
  /// </summary>
  public static int GetMaxFuelByEnginePower(int enginePower)
  {
    return Mathf.CeilToInt(enginePower * 1.5f);
  }

  public int MaxStructure
  {
    get { return GetMaxStructure(playerData.HullLevel, maxStructureDiff); }
  }

  /// <summary>
  /// Applies the science-base multiplier to the hull's base value. A base of 100 with diff 0.25
  /// gives 125.
  /// </summary>
  public int GetMaxStructure(int hullLevel, float diff)
  {
    return Mathf.RoundToInt(constProvider.GetMaxHullStructure(hullLevel) * (1f + diff));
  }

  /// <summary>
  /// Clamped to 0 to 100. Unlike the other setters, LuckChanged fires even when the value did not
  /// change.
  /// </summary>
  public int Luck
  {
    get { return playerData.Luck; }
    private set
    {
      playerData.Luck = Mathf.Clamp(value, 0, 100);
      if (LuckChanged != null)
        LuckChanged();
    }
  }

  /// <summary>
  /// The stimulant bonus is added after clamping, so the result can exceed 100 or drop below 0.
  /// </summary>
  public int LuckWithBonuses
  {
    get { return Luck + inventory.GetAggregateStimulantData().luckBonus; }
  }

  /// <summary>
  /// Normal and NotSet both use gameModeNormal. Leaving Tutorial raises PlayerFinishedTutorial. Any
  /// switch into Normal or NotSet from a different value starts the intro quest, and
  /// GameModeChanged fires on every assignment.
  /// </summary>
  public GameMode GameMode
  {
    get { return gameMode; }
    set
    {
      var gameModeOld = gameMode;
      gameMode = value;

      switch (value)
      {
        case GameMode.Normal:
        case GameMode.NotSet:
          currentGameMode = gameModeNormal;
          if (gameModeOld == GameMode.Tutorial && PlayerFinishedTutorial != null)
            PlayerFinishedTutorial();

          if (gameModeOld != gameMode)
            StartIntroEvent();
          break;
        case GameMode.Tutorial:
          currentGameMode = gameModeTutorial;
          break;
        default:
          throw new ArgumentOutOfRangeException("value");
      }

      if (GameModeChanged != null)
        GameModeChanged();
    }
  }

  private void StartIntroEvent()
  {
    StartStandaloneQuest(IntroQuestName);
  }

  /// <summary>
  /// The position comes from the active mode, not directly from playerData.Position.
  /// </summary>
  public StarSystem GetPlayerStarSystem()
  {
    return currentGameMode.GetPlayerStarSystem();
  }

  public int GetPlayerFuel()
  {
    return Fuel;
  }

  /// <summary>
  /// The radius is the smaller of what fuel pays for and what the engine reaches. Fuel 10 at 1.25
  /// per parsec gives floor(8) = 8; with engine power 6 the result is 6.
  /// </summary>
  public int GetJumpRadius()
  {
    var maximumRadiusByFuel = Mathf.FloorToInt(Fuel / GetFuelCostsPerParsec());
    return Mathf.Min(maximumRadiusByFuel, GetEnginePowerWithBonuses());
  }

  public int EnginePower
  {
    get { return GetEnginePower(EngineLevel, engineDiff); }
  }

  public int GetEnginePower(int engineLevel, float engineDiff)
  {
    return Mathf.RoundToInt(constProvider.GetEnginePower(engineLevel) * (1f + engineDiff));
  }

  public int EngineLevel
  {
    get { return playerData.EngineLevel; }
  }

  public int CannonLevel1
  {
    get { return playerData.CannonLevel1; }
  }

  public int CannonLevel2
  {
    get { return playerData.CannonLevel2; }
  }

  public int CannonLevel3
  {
    get { return playerData.CannonLevel3; }
  }

  public int CannonLevel4
  {
    get { return playerData.CannonLevel4; }
  }

  public int CannonLevel5
  {
    get { return playerData.CannonLevel5; }
  }
  public int HullLevel
  {
    get { return playerData.HullLevel; }
  }

  public int ShieldLevel
  {
    get { return playerData.ShieldLevel; }
  }

  public int GetPlayerShipType()
  {
    return playerData.shipType;
  }

  public DateTime GetDate()
  {
    return date;
  }

  /// <summary>
  /// Distance and fuel cost are computed before any check, so both out values are filled on every
  /// return. Checks run in a fixed order: same system, then engine range, then fuel, so the first
  /// failing one is reported.
  /// </summary>
  public JumpState CanJump(StarSystem starSystem, out int distance, out int fuelCosts)
  {
    distance = Singleton<GameController>.Instance.GetDistanceGameUnits(starSystem, GetPlayerStarSystem());
    fuelCosts = GetFuelCostsWithBonuses(distance);
    if (starSystem == playerData.Position)
      return JumpState.CanNotJumpSameSystem;

    if (distance > GetEnginePowerWithBonuses())
      return JumpState.CanNotJumpWeakEngine;

    if (fuelCosts > Fuel)
      return JumpState.CanNotJumpNotEnoughtFuel;

    return JumpState.CanJump;
  }

  public int GetEnginePowerWithBonuses()
  {
    var stimulantData = inventory.GetAggregateStimulantData();
    // Power 10 with a jumpRangeBonus of 0.15 gives 11.5, which rounds down to 11.
    return Mathf.FloorToInt(EnginePower * (1f + stimulantData.jumpRangeBonus));
  }

  public int GetFuelCostsWithBonuses(int distance)
  {
    var fuelCostsPerParsec = GetFuelCostsPerParsec();

    // The cost rounds up, so any fraction costs a whole unit. Distance 3 at 1.1 per parsec gives
    // 3.3, which becomes 4.
    return Mathf.CeilToInt(distance * fuelCostsPerParsec);
  }

  private float GetFuelCostsPerParsec()
  {
    var stimulantData = inventory.GetAggregateStimulantData();
    // A jump costs 1 fuel per parsec. jumpCostBonus changes that rate, and a negative bonus makes
    // jumps cheaper.
    var fuelCostsPerParsec = 1 + stimulantData.jumpCostBonus;
    return fuelCostsPerParsec;
  }

  /// <summary>
  /// Moves the player only when CanJump allows it, using the fuel cost CanJump computed. Structure
  /// recovery, one day per distance unit and the mode's AfterJump follow in that order. It returns
  /// false and changes nothing otherwise.
  /// </summary>
  public bool Jump(StarSystem starSystem)
  {
    int distance;
    int fuelCosts;

    if (CanJump(starSystem, out distance, out fuelCosts) == JumpState.CanJump)
    {
      playerData.Position = starSystem;

      Fuel -= fuelCosts;

      if (PositionChanged != null)
        PositionChanged();

      // Stimulants may repair the hull per parsec flown. Distance 4 at 2 per parsec adds 8, and
      // the Structure setter clamps the total to the maximum.
      var structureRecovery = distance * inventory.GetAggregateStimulantData().jumpStructureRecoveryPerParsec;
      Structure += structureRecovery;

      AddDays(distance);

      currentGameMode.AfterJump();
      return true;
    }
    return false;
  }

  /// <summary>
  /// Luck moves toward classData.baseLuck by ceil(days / 10) without passing it. With base 50: luck
  /// 40 after 15 days becomes 42, and luck 51 after 3 days becomes 50. Adding 0 days leaves luck
  /// unchanged.
  /// </summary>
  public void AddDays(int days)
  {
    var luckScore = Mathf.CeilToInt(days / 10f);
    var baseLuck = classData.baseLuck;
    Luck = Luck < baseLuck ? Mathf.Min(Luck + luckScore, baseLuck) : Mathf.Max(Luck - luckScore, baseLuck);

    date = date.AddDays(days);
    this.days += days;

    // Listeners receive the number of days just added, not the running total in this.days.
    if (DateChanged != null)
      DateChanged(days);
  }

  /// <summary>
  /// The space-event model decides whether an event happens and which one. The quest carries the
  /// current messenger's first unseen common hint, so currentMessenger must be non-null.
  /// </summary>
  public bool TryStartRandomSpaceEvent(float probability)
  {
    var questName = string.Empty;
    AttackerType attackerType;
    if (spaceEventQuestModel.GetRandomSpaceEvent(probability, out questName, out attackerType))
    {
      lastHint = currentMessenger.GetFirstUnseenCommonHint();
      StartSpaceQuest(questName, lastHint, attackerType);
      return true;
    }
    return false;
  }

  public void StartTutorialEvent()
  {
    var questName = spaceEventQuestModel.GetTutorialEventQuestName();
    lastHint = currentMessenger.GetFirstUnseenCommonHint();
    StartSpaceQuest(questName, lastHint);
  }

  /// <summary>
  /// The event quest is chosen from how many messengers are already visited. The hint comes from
  /// one of three cases: final battle, unseen common hints remaining, or a precise hint.
  /// </summary>
  void StartMessengerEvent()
  {
    var questName = spaceEventQuestModel.GetMessengerEventQuestName(GetVisitedMessengerCount());
    Hint questHint;

    if (currentMessenger.isFinalBattle)
    {
      // lastHint keeps the final hint, while the quest itself is handed only the final system's
      // name as hint text.
      lastHint = currentMessenger.GetFinalHint();
      var systemName = finalLocation.system.name.GetTranslation();
      questHint = new Hint(systemName);

      // Marks the final system as not scanned, so its map state is reset before the player goes
      // there.
      ChangeScanState(finalLocation.system, ScanState.NotScanned);
    }
    else if (currentMessenger.HasUnseenCommonHints())
    {
      lastHint = currentMessenger.GetSpecialHint(GetPlayerStarSystem());
      questHint = lastHint;
    }
    else
    {
      lastHint = currentMessenger.GetPreciseMessengerHint();
      questHint = lastHint;
    }

    if (MessengerVisited != null)
      MessengerVisited();

    StartSpaceQuest(questName, questHint);
  }

  internal void ChangeScanState(StarSystem system, ScanState scanState)
  {
    system.ScanState = scanState;
    if (SystemScanStateChanged != null)
      SystemScanStateChanged(system, scanState);
  }

  /// <summary>
  /// Doubles as the game-over check. With structure above zero it raises GameStateChanged. At zero
  /// it marks the game finished and raises GameFinished(false) once.
  /// </summary>
  public void FireStateChangedEvent()
  {
    if (Structure > 0)
    {
      if (GameStateChanged != null)
        GameStateChanged();
    }
    else if (!gameFinishedNotified)
    {
      gameFinishedNotified = true;
      gameFinished = true;
      if (GameFinished != null)
        GameFinished(false);
    }
  }

  public bool CanRefuel()
  {
    return currentGameMode.CanRefuel();
  }

  /// <summary>
  /// The amount is limited by free tank space and by money. MaxFuel 15, Fuel 5, Money 100 and price
  /// 35 give min(10, floor(2.86)) = 2.
  /// </summary>
  public int GetMaxFuelPlayerCanBuy()
  {
    return Mathf.Min(MaxFuel - Fuel, Mathf.FloorToInt(Money / GetFuelPrice()));
  }

  /// <summary>
  /// The price rounds up and nothing happens when money is short. Fuel beyond MaxFuel is clamped
  /// away by the setter, while fuelBoughtOverGame still counts the full requested value.
  /// </summary>
  public void BuyFuel(int value)
  {
    var price = Mathf.CeilToInt(value * GetFuelPrice());
    if (Money >= price)
    {
      Money -= price;
      LogMoneyChange(MoneyAction.Spent, "Fuel", price);

      if (MoneyChanged != null)
        MoneyChanged();

      Fuel += value;
      if (FuelChanged != null)
        FuelChanged();

      fuelBoughtOverGame += value;
      if (FuelBoughtOverGameChanged != null)
        FuelBoughtOverGameChanged(fuelBoughtOverGame);

      FireStateChangedEvent();
    }
  }

  private static void LogMoneyChange(MoneyAction moneyAction, string label, int value)
  {
   
  }

  public bool CanAffordScanningCurrentSystem()
  {
    return Money >= GetScanPrice(GetPlayerStarSystem());
  }

  /// <summary>
  /// Scans the player's system and returns true when a messenger or the final location was found
  /// here. Otherwise it shows a notification whose callback may start the prison sequence.
  /// </summary>
  public bool ScanCurrentSystem()
  {
    var starSystem = GetPlayerStarSystem();

    // Counted before any messenger is marked visited below, so this scan's messenger is not
    // included.
    var messengerCount = GetVisitedMessengerCount();

    var messengerOnCurrentSystem = false;
    // This local shadows the currentMessenger field; the field is reached through
    // this.currentMessenger. The final-battle entry is never matched here.
    MessengerData currentMessenger = null;
    for (var i = 0; i < messengers.Count; i++)
    {
      var messenger = messengers[i];
      if (messenger.system == GetPlayerStarSystem() && !messenger.isFinalBattle)
      {
        messengerOnCurrentSystem = true;
        currentMessenger = messenger;
        break;
      }
    }

    // The price is taken before the scan state changes, because GetScanPrice counts scanned
    // systems and this one must not raise its own price.
    var price = GetScanPrice(starSystem);
    if (messengerCount == 3 && messengerOnCurrentSystem)
    {
      ChangeScanState(starSystem, ScanState.ScanDisabled);
    }
    else
    {
      ChangeScanState(starSystem, ScanState.Scanned);
    }

    // Fires when the messenger found here is the last regular one, for example with four regular
    // messengers and three already visited.
    if (messengerCount == GetMessengerCount() - 1 &&
        messengerOnCurrentSystem &&
        FinalLocationDiscovered != null)
      FinalLocationDiscovered(finalLocation.system);

    Money -= price;
    LogMoneyChange(MoneyAction.Spent, "Scan", price);

    if (MoneyChanged != null)
      MoneyChanged();

    if (messengerOnCurrentSystem)
    {
      currentMessenger.visited = true;

      // The expected messenger clears the hint list and moves currentMessenger to the next
      // unvisited entry before its event starts. Finding any other messenger only shows a notice,
      // and its event starts after the player closes it.
      if (currentMessenger == this.currentMessenger)
      {
        if (HintsCleared != null)
          HintsCleared();
       
        this.currentMessenger = null;
        foreach (var messengerData in messengers)
        {
          if (!messengerData.visited)
          {
            this.currentMessenger = messengerData;
            break;
          }
        }
        StartMessengerEvent();
      }
      else
      {
        NotifyOnRandomMessengerFound();
      }
      return true;
    }

    // When the final location is reachable and this is it, its scan state is reset. Which prefinal
    // quest starts depends on whether the final quest has been lost before.
    if (IsFinalLocationReachable() && IsFinalLocation())
    {
      ChangeScanState(starSystem, ScanState.NotScanned);
      if (finalQuestFailedAttemptCount == 0)
        StartPreFinalQuestFirstTry();
      else
        StartPreFinalQuestSubsequentTry();
      return true;
    }

    if (ModalNotificationWithCallbackCreated != null)
    {
      // The prison check runs only after the player closes this notice.
      ModalNotificationWithCallbackCreated("nothingFoundAfterScan".GetTranslation(), OnUserNotifiedAboutNoMessenger);
    }

    FireStateChangedEvent();
    return false;
  }

  private void OnUserNotifiedAboutNoMessenger()
  {
    CheckShouldGoToPrison();
  }

  /// <summary>
  /// Returns the same answer as ShouldGoToPrison and starts the arrest quest when it is true.
  /// </summary>
  public bool CheckShouldGoToPrison()
  {
    var shouldGoToPrison = ShouldGoToPrison();
    if (shouldGoToPrison)
    {
      StartPrisonSequence();
    }
    return shouldGoToPrison;
  }

  private void StartPreFinalQuestFirstTry()
  {
    var questName = spaceEventQuestModel.GetPreFinalQuestNameFirstTry();
    Debug.LogWarning("Prefinal quest: " + questName);
    StartSpaceQuest(questName, null);
  }

  private void StartPreFinalQuestSubsequentTry()
  {
    var questName = spaceEventQuestModel.GetPreFinalQuestNameSubsequentTry();
    Debug.LogWarning("Prefinal quest: " + questName);
    StartSpaceQuest(questName, null);
  }

  public void StartFinalQuest()
  {
    Debug.LogWarning("Final quest: " + FinalQuestName);
    StartStandaloneQuest(FinalQuestName);
  }

  private void NotifyOnRandomMessengerFound()
  {
    if (ModalNotificationWithCallbackCreated != null)
    {
      ModalNotificationWithCallbackCreated("randomMessengerFound".GetTranslation(),
        OnUserNotifiedAboutRandomMessenger);
    }
  }

  private void OnUserNotifiedAboutRandomMessenger()
  {
    StartMessengerEvent();
  }

  /// <summary>
  /// QuestCompletedTimes goes up whether or not value is true. That count lowers later rewards in
  /// GetQuestReward.
  /// </summary>
  public void SetCurrentSystemQuestCompleted(bool value)
  {
    if (value)
    {
      SetJustSuccessfullyFinishedQuest(GetPlayerStarSystem());
    }

    GetPlayerStarSystem().QuestCompletedTimes++;

    if (CurrentSystemQuestStatusChanged != null)
      CurrentSystemQuestStatusChanged();
    FireStateChangedEvent();
  }

  void SetJustSuccessfullyFinishedQuest(StarSystem starSystem)
  {
    lastPlanetaryQuestName = starSystem.QuestName;
    isJustSuccesfullyFinishedQuest = true;
  }

  public void CheckSuccessfullyFinishedQuest()
  {
    // Pays at most once per win, because the flag is cleared only after payment. If the mode
    // refuses the reward, the flag stays set for a later call.
    if (isJustSuccesfullyFinishedQuest && currentGameMode.ShouldGiveQuestReward())
    {
      Money += lastQuestReward;
      LogMoneyChange(MoneyAction.Recieved, lastPlanetaryQuestName + "_Reward", lastQuestReward);
      isJustSuccesfullyFinishedQuest = false; //only one time at quest start, so we have to disable flag, after income happens
    }
  }

  public void SetCurrentSystemQuestLastAttemptStatus(StarSystem.LastAttempStatus lastAttempStatus)
  {
    GetPlayerStarSystem().QuestLastAttemptStatus = lastAttempStatus;
    FireStateChangedEvent();
  }

  /// <summary>
  /// Applies the values a quest reports back to the game. It expects a running quest, since it
  /// reads QuestState.spaceBase without a null check on QuestState. Previous values are saved first
  /// so events fire only for real changes.
  /// </summary>
  public void UpdatePlayerParams(PlayerParams playerParams, Quest quest)
  {
    var prevMoney = playerData.Money;
    var prevFuel = playerData.Fuel;
    var prevStructure = playerData.Structure;
    var prevEngineLevel = playerData.EngineLevel;
    var prevHullLevel = playerData.HullLevel;
    var prevTeleportCount = GetTeleportUsesLeft();

    // At a medical center, a duration different from the one last exported means the quest sold
    // that stimulant. The stimulant is added with the new duration.
    if (QuestState.spaceBase != null && QuestState.spaceBase.baseType == BaseType.MedicalCenter)
    {
      if (playerParams.StimulantOneDuration != lastStimulantOneDurationValue)
      {
        UnityEngine.Debug.LogWarning("Stimulant duration changed!");
        lastStimulantOneDurationValue = playerParams.StimulantOneDuration;
        var data = stimulantController.GetMedicalCenterData(QuestState.spaceBase);
        inventory.Add(new StimulantBonus(data.firstStimulantName, playerParams.StimulantOneDuration));
      }

      if (playerParams.StimulantTwoDuration != lastStimulantTwoDurationValue)
      {
        UnityEngine.Debug.LogWarning("Stimulant duration changed!");
        lastStimulantTwoDurationValue = playerParams.StimulantTwoDuration;
        var data = stimulantController.GetMedicalCenterData(QuestState.spaceBase);
        inventory.Add(new StimulantBonus(data.secondStimulantName, playerParams.StimulantTwoDuration));
      }
    }

    // The inventory is updated before luck is read, because the stimulant luck bonus used below
    // depends on it.
    inventory.Update(playerParams);

    int questLuck;

    // The quest sees luck with the stimulant bonus added (UpdateExtParamsWithStimulantData), so
    // the bonus is removed again here. For example, quest luck 60 with a bonus of 10 stores 50.
    if (playerParams.HasKey("ext_Luck"))
    {
      var playerLuckWithBonuses = playerParams.Luck;
      var stimulantBonuses = inventory.GetAggregateStimulantData();
      var playerLuck = playerLuckWithBonuses - stimulantBonuses.luckBonus;
      questLuck = playerLuck;
    }
    else
    {
      questLuck = Luck; //temp value, to maintain overall luck∂
    }

    // Copies the raw quest values, which may be out of range. The self-assignments below clamp
    // them.
    playerData.Update(playerParams);

    var engineChanged = EngineLevel != prevEngineLevel;
    var hullChanged = HullLevel != prevHullLevel;

    var stimulatedEnginePower = EnginePower;
    var stimulatedMaxFuel = MaxFuel;
    var stimulatedMaxStructure = MaxStructure;

    // A level change means an upgrade was bought at a science base. The diff for the upgraded part
    // is set to half that base's price difference. The quest is then told the current figures and
    // those at the base's offered upgrade level.
    if (engineChanged || hullChanged)
    {
      var upgradeData = upgradeController.GetScienceBaseData(QuestState.spaceBase);
      if (engineChanged)
        engineDiff = GetEngineDiff(upgradeData);
      if (hullChanged)
        maxStructureDiff = GetMaxStructureDiff(upgradeData);

      upgradeController.UpdateSpaceBaseData(this, QuestState.spaceBase);

      stimulatedEnginePower = GetEnginePower(upgradeData.engineUpgradeLevel, GetEngineDiff(upgradeData));
      stimulatedMaxFuel = GetMaxFuelByEnginePower(stimulatedEnginePower);
      stimulatedMaxStructure = GetMaxStructure(upgradeData.hullUpgradeLevel, GetMaxStructureDiff(upgradeData));

      quest.vars.SetUpgradeData(EnginePower, MaxFuel, MaxStructure,
        stimulatedEnginePower, stimulatedMaxFuel, stimulatedMaxStructure);
    }

    // Synced before the Structure self-assignment, because that setter clamps against
    // playerData.MaxStructure.
    playerData.MaxStructure = MaxStructure;

    Money = Money; // to assure that playerData.Money is in [0; +inf);
    Fuel = Fuel; // to assure that playerData.Fuel is in [0; playerData.MaxFuel];
    Structure = Structure; // to assure that playerData.Structure is in [0; playerData.MaxStructure];
    Luck = questLuck; // to assure that playerData.Luck is in [0;100]

    // Events are compared against the values from before the quest update. The setters above
    // compared against the raw values already copied in, so those changes would otherwise go
    // unreported.
    if (Money != prevMoney)
    {
      if (Money > prevMoney)
        LogMoneyChange(MoneyAction.Recieved, quest.name, Money - prevMoney);
      else
        LogMoneyChange(MoneyAction.Spent, quest.name, prevMoney - Money);
      FireMoneyChangedEvent();
    }
    if (Fuel != prevFuel)
    {
      FireFuelChangedEvent();
      FireJumpRadiusChangedEvent();
    }
    if (Structure != prevStructure)
    {
      FireStructureChangedEvent();
    }
    if (GetTeleportUsesLeft() != prevTeleportCount && TeleportCountChanged != null)
    {
      TeleportCountChanged(GetTeleportUsesLeft());
    }

    // An engine change also changes MaxFuel and jump range, so both events fire. A hull change
    // only raises the equipment event.
    var shouldChangeEquipmentLevel = false;
    if (engineChanged)
    {
      shouldChangeEquipmentLevel = true;
      FireFuelChangedEvent();
      FireJumpRadiusChangedEvent();
    }

    if (hullChanged)
    {
      shouldChangeEquipmentLevel = true;
    }

    if (shouldChangeEquipmentLevel)
    {
      if (EquipmentLevelChanged != null)
        EquipmentLevelChanged();
    }

    // A hint is announced only the first time the quest grants it. lastHint must be set whenever
    // the quest can report PlayerGotHint.
    if (playerParams.PlayerGotHint && !lastHint.seen)
    {
      lastHint.seen = true;
      UnityEngine.Debug.LogWarning("Player just got a hint: " + lastHint.hintText);
      if (HintAdded != null)
        HintAdded(lastHint.hintText);
    }

    // A bought map reveals the next hidden adjacent sector. The quest is then told the name of the
    // sector after it, to offer next. RevealSector already raises the state event, which is why
    // the else branch exists.
    if (playerParams.PlayerBoughtMap)
    {
      RevealSector(GetNextHiddenAdjacentSector());
      var next = GetNextHiddenAdjacentSector();
      if(next != null)
        quest.vars.SetSectorMap(next.name.ToString().GetTranslation());
    }
    else
    {
      FireStateChangedEvent();
    }
  }

  /// <summary>
  /// Hull gains half of the base's price premium. A hullPriceDifference of 0.4 makes the upgrade
  /// cost 40 percent more and gives 20 percent more structure.
  /// </summary>
  public static float GetMaxStructureDiff(UpgradeController.ScienceBaseData scienceBase)
  {
    return scienceBase.hullPriceDifference/2f;
  }

  /// <summary>
  /// Engine power gains half of the base's engine price premium, in the same way as the hull.
  /// </summary>
  public static float GetEngineDiff(UpgradeController.ScienceBaseData scienceBase)
  {
    return scienceBase.enginePriceDifference/2f;
  }

  /// <summary>
  /// Method that is used to fill questDB's params with values from outside game world (player side)
  /// </summary>
  public PlayerParams ExportParams()
  {
    // Counts revealed sectors; the sector-map price rises with each one.
    var openedSectorCount = 0;
    if (galaxy != null && galaxy.sectors != null)
    {
      for (var i = 0; i < galaxy.sectors.Count; i++)
      {
        var sector = galaxy.sectors[i];
        if (sector.IsVisible)
        {
          openedSectorCount++;
        }
      }
    }

    var sectorMapPriceDifference = 1.2f;
    // The price grows 20 percent for each opened sector beyond the first. Three opened sectors
    // give 1.2 ^ 2 = 1.44. With none opened the factor is 1 / 1.2.
    var sectorMapPriceDifferenceFactor = Mathf.Pow(sectorMapPriceDifference, openedSectorCount - 1);

    // No map is for sale, so the price is 0, when no hidden sector is adjacent.
    float sectorMapPrice = GetNextHiddenAdjacentSector() != null ?
      constProvider.GetSectorMapPrice() * sectorMapPriceDifferenceFactor
       : 0;

    var stimulantData = inventory.GetAggregateStimulantData();

    var globalPriceMultiplier = 1f + stimulantData.globalPriceBonus;

    // Starts from a copy of the stored player parameters. The purchase flags are reset so
    // UpdatePlayerParams only sees purchases the quest makes from now on. Each price is the
    // constant times the class modifier times the global stimulant multiplier, rounded up.
    // FightRewardBonus is a percentage, so a modifier of 1.25 becomes 125.
    var extParams = new PlayerParams(playerData.playerParams)
    {
      SectorMapPrice = (int)sectorMapPrice,
      PlayerBoughtMap = false,
      PlayerGotHint = false,
      RepairPrice = Mathf.CeilToInt(constProvider.GetRepairPrice() * classData.repairModifier * globalPriceMultiplier),
      PirateDefencePrice = Mathf.CeilToInt(constProvider.GetPitateDefencePrice() * classData.piratePassModifier * globalPriceMultiplier),
      EscortPrice = Mathf.CeilToInt(constProvider.GetEscortPrice() * classData.escortPriceModifier * globalPriceMultiplier),
      SmallLoanTime = loanController.SmallLoanTime,
      SmallLoanPercent = loanController.SmallLoanPercent - classData.creditPercentReduction,
      LargeLoanTime = loanController.LargeLoanTime,
      LargeLoanPercent = loanController.LargeLoanPercent - classData.creditPercentReduction,
      Days = days,
      Speciality = GetPlayerShipType(),
      FightRewardBonus = Mathf.RoundToInt(classData.fightRewardModifier * 100),
    };


    // The attacker type and base-specific upgrade prices are exported only while a quest is
    // running.
    if (QuestState != null)
    {
      extParams.AttackerType = QuestState.attackerType;

      if (QuestState.spaceBase != null && QuestState.spaceBase.baseType == BaseType.ScienceBase)
      {
        upgradeController.UpdateSpaceBaseData(this, QuestState.spaceBase);
        var scienceBase = upgradeController.GetScienceBaseData(QuestState.spaceBase);
        // The science base's price difference raises the cost. A base price of 1000 with a
        // difference of 0.4 and no global bonus gives 1400.
        extParams.EngineUpgradePrice = Mathf.CeilToInt(constProvider.GetEngineUpgradePrice(EngineLevel) * (1f + scienceBase.enginePriceDifference) * globalPriceMultiplier);
        extParams.HullUpgradePrice = Mathf.CeilToInt(constProvider.GetHullUpgradePrice(HullLevel) * (1f + scienceBase.hullPriceDifference) * globalPriceMultiplier);
        extParams.ShieldUpgradePrice = Mathf.CeilToInt(constProvider.GetShieldUpgradePrice(ShieldLevel) * globalPriceMultiplier);
      }

      if (QuestState.spaceBase != null && QuestState.spaceBase.baseType == BaseType.MilitaryBase)
      {
        upgradeController.UpdateSpaceBaseData(this, QuestState.spaceBase);
        extParams.CannonUpgradePrice1 = Mathf.CeilToInt(constProvider.GetCannonUpgradePrice(CannonLevel1) * globalPriceMultiplier);
        extParams.CannonUpgradePrice2 = Mathf.CeilToInt(constProvider.GetCannonUpgradePrice(CannonLevel2) * globalPriceMultiplier);
        extParams.CannonUpgradePrice3 = Mathf.CeilToInt(constProvider.GetCannonUpgradePrice(CannonLevel3) * globalPriceMultiplier);
        extParams.CannonUpgradePrice4 = Mathf.CeilToInt(constProvider.GetCannonUpgradePrice(CannonLevel4) * globalPriceMultiplier);
        extParams.CannonUpgradePrice5 = Mathf.CeilToInt(constProvider.GetCannonUpgradePrice(CannonLevel5) * globalPriceMultiplier);
      }
    }

    UpdateExtParamsWithStimulantData(extParams);

    inventory.Export(extParams);

    return extParams;
  }

  /// <summary>
  /// Writes stimulant state into the exported parameters. Each stimulant with a flag variable gets
  /// 1 if active and 0 otherwise. At a medical center it also writes prices and availability, then
  /// records the exported durations and adds the luck bonus.
  /// </summary>
  private void UpdateExtParamsWithStimulantData(PlayerParams extParams)
  {
    var gameController = Singleton<GameController>.Instance;
    var stimulantData = inventory.GetAggregateStimulantData();
    inventory.GetStimulantBonuses(activeStimulantBonuses);


    var allStimulants = gameController.GetStimulantsData();
    foreach (var stimulant in allStimulants)
    {
      if (string.IsNullOrEmpty(stimulant.extFlagVariableName)) continue;

      var active = false;
      for (int i = 0; i < activeStimulantBonuses.Count; i++)
      {
        var activeBonus = activeStimulantBonuses[i];
        if (stimulant.name == activeBonus.stimulantName)
        {
          active = true;
          break;
        }
      }

      extParams.SetInt(stimulant.extFlagVariableName, active ? 1 : 0);
    }

    if (QuestState != null &&
        QuestState.spaceBase != null &&
        QuestState.spaceBase.baseType == BaseType.MedicalCenter)
    {
      var globalPriceMultiplier = 1f + stimulantData.globalPriceBonus;

      var data = stimulantController.GetMedicalCenterData(QuestState.spaceBase);
      var firstStimulantData = gameController.GetStimulantDataByName(data.firstStimulantName);
      var secondStimulantData = gameController.GetStimulantDataByName(data.secondStimulantName);
      extParams.StimulantOnePrice = Mathf.CeilToInt(firstStimulantData.price*classData.stimulantsPriceModifier*globalPriceMultiplier);
      // The second stimulant on offer costs 1.5 times its listed price.
      extParams.StimulantTwoPrice = Mathf.CeilToInt(secondStimulantData.price*1.5f*classData.stimulantsPriceModifier*globalPriceMultiplier);

      extParams.TimeForStimulantOne = data.firstStimulantDurationBase +
                                      GetVisitedMessengerCount()*0;
      extParams.TimeForStimulantTwo = data.secondStimulantDurationBase +
                                      GetVisitedMessengerCount()*0;

      // Calculate current stimulant count limit
      var playerStimulantCountLimit = 0;
      var haveStimulantOne = false;
      var haveStimulantTwo = false;

      // Each active stimulant can raise the count limit. For the two stimulants this center sells,
      // the remaining duration is exported if the player already has it.
      foreach (var bonus in activeStimulantBonuses)
      {
        var stimulant = gameController.GetStimulantDataByName(bonus.stimulantName);
        playerStimulantCountLimit += stimulant.stimulantCountBonus;
        if (data.firstStimulantName == bonus.stimulantName)
        {
          extParams.StimulantOneDuration = bonus.remainingDuration;
          haveStimulantOne = true;
        }

        else if (data.secondStimulantName == bonus.stimulantName)
        {
          extParams.StimulantTwoDuration = bonus.remainingDuration;
          haveStimulantTwo = true;
        }
      }

      // 2 is default count limit, which we need to increase by bonuses
      var canTakeMoreStimulantBonuses = activeStimulantBonuses.Count < DefaultMaxStimulantCount + playerStimulantCountLimit;

      // if we didn't have given stimulant already, we should set it available/unavailable based on stimulant count limit
      if (!haveStimulantOne)
        extParams.StimulantOneDuration = canTakeMoreStimulantBonuses ? 0 : -1;
      if (!haveStimulantTwo)
        extParams.StimulantTwoDuration = canTakeMoreStimulantBonuses ? 0 : -1;
    }

    // Saved so UpdatePlayerParams can tell a purchase from an unchanged value. Outside a medical
    // center these are whatever the copied parameters held.
    lastStimulantOneDurationValue = extParams.StimulantOneDuration;
    lastStimulantTwoDurationValue = extParams.StimulantTwoDuration;
    // The quest sees luck including the stimulant bonus; UpdatePlayerParams subtracts it again.
    extParams.Luck = extParams.Luck + inventory.GetAggregateStimulantData().luckBonus;
  }

  public PlayerParams GetInnerParams()
  {
    return playerData.playerParams;
  }

  /// <summary>
  /// Revealing an already visible sector does nothing and raises no events.
  /// </summary>
  public void RevealSector(Sector sector)
  {
    if (sector.IsVisible) return;

    sector.IsVisible = true;
    if (SectorVisibilityChanged != null)
      SectorVisibilityChanged(sector);
    FireStateChangedEvent();
  }

  /// <summary>
  /// Appends to the caller's list without clearing it, so the caller must pass an empty list to get
  /// only this sector's edges.
  /// </summary>
  public void GetAdjacentEdges(Sector sector, List<AdjacentEdge> adjacentEdges)
  {
    for (var i = 0; i < galaxy.adjacentEdges.Count; i++)
    {
      var edge = galaxy.adjacentEdges[i];
      if (edge.AdjacentTo(sector))
      {
        adjacentEdges.Add(edge);
      }
    }
  }

  /// <summary>
  /// Assigning a new quest raises QuestStarted. Assigning null, which ends the quest, raises only
  /// RunningQuestStateChanged.
  /// </summary>
  public QuestState QuestState
  {
    get { return questState; }
    set
    {
      questState = value;

      if (questState != null && QuestStarted != null)
      {
        QuestStarted(questState.questName, questState.questType);
      }
      if (RunningQuestStateChanged != null)
        RunningQuestStateChanged();
    }
  }

  public List<SpaceEventResult> GetOccuredSpaceEventNames()
  {
    return occurredSpaceEventNames;
  }

  public void AddOccuredSpaceEventName(string name, bool success)
  {
    // Null or empty names are not recorded.
    if (string.IsNullOrEmpty(name)) return;
    occurredSpaceEventNames.Add(new SpaceEventResult(name, success));
  }

  public void DebugStartRandomSpaceQuest()
  {
    TryStartRandomSpaceEvent(1f);
  }

  public void DockSpaceBase(SpaceBase spaceBase)
  {
    currentGameMode.DockSpaceBase(spaceBase);
  }

  /// <summary>
  /// Counts each docking and refreshes the data of the base type: loan offers at a business center,
  /// stimulants at a medical center.
  /// </summary>
  public void UpdateBaseData(SpaceBase spaceBase)
  {
    spaceBase.dockingCount++;

    if (spaceBase.baseType == BaseType.BusinessCenter)
    {
      loanController.UpdateLoanData(this);
    }
    else if (spaceBase.baseType == BaseType.MedicalCenter)
    {
      stimulantController.UpdateMedicalCenterData(this, spaceBase);
    }
  }

  public Sector GetNextHiddenAdjacentSector()
  {
    if (galaxy == null)
    {
      return null;
    }
    return galaxy.GetNextHiddenAdjacentSector(GetPlayerStarSystem().sector);
  }

  /// <summary>
  /// Must run before any calculation that reads constProvider. It also loads the stimulant list
  /// into stimulantController.
  /// </summary>
  public void SetConstProvider(IConstProvider constProvider)
  {
    this.constProvider = constProvider;
    stimulantController.SetStimulants(constProvider.GetStimulantsData());
  }

  /// <summary>
  /// One round trip per quest text change: the quest writes its parameters, the game applies them,
  /// and the quest receives a fresh export. The export comes last so the quest sees clamped values
  /// and updated prices.
  /// </summary>
  public void QuestTextChanged(Quest quest)
  {
    extParams.DeleteAll();
    quest.ExportParams(extParams);
    UpdatePlayerParams(extParams, quest);
    quest.UpdateVars(ExportParams());
  }

  /// <summary>
  /// Unlike Jump, a teleport costs one teleport charge and no fuel or days, and ignores distance.
  /// It also leaves teleport mode.
  /// </summary>
  public bool Teleport(StarSystem starSystem)
  {
    if (CanTeleport())
    {
      playerData.Position = starSystem;
      if (PositionChanged != null)
        PositionChanged();
      var teleportBonus = inventory.Teleport;
      teleportBonus.DecreaseCount();
      if (TeleportCountChanged != null)
        TeleportCountChanged(teleportBonus.GetCount());

      if (Teleported != null)
        Teleported();

      SetTeleportMode(false);
      currentGameMode.AfterJump();
      return true;
    }
    return false;
  }

  public bool CanTeleport()
  {
    return GetTeleportUsesLeft() > 0;
  }

  public int GetTeleportUsesLeft()
  {
    return inventory.Teleport.GetCount();
  }

  public void SetTeleportMode(bool value)
  {
    if (value && !CanTeleport())
    {
      return;
    }
    // A change is only raised when the mode actually flips. The mode cannot be entered once no
    // teleports remain.
    if (isTeleportMode == value)
    {
      return;
    }
    isTeleportMode = value;
    if (TeleportModeChanged != null)
      TeleportModeChanged(isTeleportMode);
  }

  public bool GetTeleportMode()
  {
    return isTeleportMode;
  }

  public Inventory GetInventory()
  {
    return inventory;
  }

  private void CreateInventory()
  {
    inventory.CreateDefault();
  }

  public void BindToInventory()
  {
    inventory.BindGame(this);
  }

  /// <summary>
  /// Returns the shared empty list when no messenger remains.
  /// </summary>
  public List<string> GetHints()
  {
    return currentMessenger == null ? emptyStringList : currentMessenger.GetVisibleHints();
  }

  /// <summary>
  /// True once every regular messenger is visited and the current messenger is the final-battle
  /// entry. currentMessenger must not be null.
  /// </summary>
  public bool IsFinalLocationReachable()
  {
    return currentMessenger.isFinalBattle;
  }

  public void StartCurrentSystemQuest()
  {
    // The reward is fixed when the quest starts and paid later by CheckSuccessfullyFinishedQuest.
    lastQuestReward = GetQuestReward(GetPlayerStarSystem());
    StartStandaloneQuest(GetPlayerStarSystem().QuestName);
  }

  public bool IsFinalLocation()
  {
    return finalLocation.system == GetPlayerStarSystem();
  }

  /// <summary>
  /// Example: base 1000, class modifier 1.1, first-pass bonus 0.2 and no completions gives 1000 *
  /// 1.1 * 1.2 * 1 = 1320. After two completions with no repeat bonus, the malus is 0.4, giving
  /// 660. From four completions on, only 20 percent is left. The cast truncates the result.
  /// </summary>
  public int GetQuestReward(StarSystem starSystem)
  {
    var stimulantData = inventory.GetAggregateStimulantData();
    var questPassRewardBonus = starSystem.QuestCompletedTimes == 0 ? stimulantData.rewardForFirstQuestPassBonus : stimulantData.rewardForRepeatedQuestPassBonus;
    var repeatedPassMalus = Mathf.Min(starSystem.QuestCompletedTimes*0.2f, 0.8f); // at most 80 percent deduction
    var baseReward = GetInitialQuestReward(starSystem.QuestName);

    return (int) (baseReward*classData.questRewardModifier*(1+questPassRewardBonus)*(1 - repeatedPassMalus));
  }

  private static int GetInitialQuestReward(string questName)
  {
    return Singleton<GameController>.Instance.GetInitialQuestReward(questName);

  }

  /// <summary>
  /// Only the first GetMessengerCount entries are checked, so the final location is never counted.
  /// </summary>
  public int GetVisitedMessengerCount()
  {
    var visitedMessengerCount = 0;
    for (var i = 0; i < GetMessengerCount(); i++)
    {
      var messenger = messengers[i];
      if (messenger.visited)
        visitedMessengerCount++;
    }
    return visitedMessengerCount;
  }

  /// <summary>
  /// Excludes the final location, which is the last entry.
  /// </summary>
  public int GetMessengerCount()
  {
    return messengers.Count - 1;
  }

  public bool CanSetJumpTarget(StarSystem starSystem)
  {
    return currentGameMode.CanSetJumpTarget(starSystem);
  }

  public bool CanShowSystemInfo(StarSystem starSystem)
  {
    return currentGameMode.CanShowSystemInfo(starSystem);
  }

  public void IncrementCurrentHintIndex()
  {
    currentHintIndex++;

    FireStateChangedEvent();
  }

  /// <summary>
  /// Saves the money held at quest start. Assigning QuestState raises QuestStarted and replaces any
  /// quest that was running.
  /// </summary>
  public void StartSpaceQuest(string questName, Hint hint = null,
    AttackerType attackerType = AttackerType.None, SpaceBase spaceBase = null)
  {
    moneyBeforeLastQuestStarted = Money;

    QuestState = new QuestState
    {
      questName = questName,
      questType = QuestType.SpaceQuest,
      hint = hint,
      attackerType = attackerType,
    };
  }

  public bool IsScanDisabled()
  {
    var starSystem = GetPlayerStarSystem();
    return starSystem.ScanState == ScanState.ScanDisabled;
  }

  public void FireJumpFinished()
  {
    if (JumpFinished != null)
      JumpFinished();
  }

  public bool IsRunningQuest
  {
    get { return QuestState != null; }
  }

  public bool IsJustDelayedDelivery
  {
    get { return isJustDelayedDelivery; }
  }

  /// <summary>
  /// Ends the running quest and chooses what follows. Death ends the game at once. Otherwise the
  /// outcome is recorded by quest kind, quest parameters are synced, the state is cleared,
  /// listeners are told, and at most one follow-up quest starts.
  /// </summary>
  public void FinishQuest(QuestFinishCause cause)
  {
    string finishedQuestName = null;
    QuestType finishedQuestType = QuestType.Base;
    // On death QuestFinished gets a null name and type Base, and QuestState is left unchanged.
    if (cause == QuestFinishCause.Death)
    {
      gameFinished = true;
      if (GameFinished != null)
        GameFinished(false);

      if (QuestFinished != null)
        QuestFinished(finishedQuestName, finishedQuestType, cause);
      return;
    }

    var isTimeToCheckPrisonSequenceIsNeeded = true;

    if (QuestState != null)
    {
      finishedQuestName = QuestState.questName;
      finishedQuestType = QuestState.questType;

      // Each lost final quest is counted. ScanCurrentSystem then starts the subsequent-try
      // prefinal quest.
      if (finishedQuestName == FinalQuestName)
      {
        if (cause == QuestFinishCause.Lose || cause == QuestFinishCause.Death)
          finalQuestFailedAttemptCount++;
      }
      else if (finishedQuestName == AfterFinalQuestName)
      {
        gameFinished = true;
        if (GameFinished != null)
          GameFinished(true);
      }
      else if (finishedQuestType == QuestType.Base)
      {
        isTimeToCheckPrisonSequenceIsNeeded = false;
      }
      else if (finishedQuestType == QuestType.StandaloneQuest && galaxy != null)
      {
        // Planetary quests start as standalone quests; the outcome is recorded on the current
        // system, except for the prison and intro quests, which are standalone too.
        if (finishedQuestName != PrisonQuestName && finishedQuestName != IntroQuestName)
        {
          if (cause == QuestFinishCause.Win)
          {
            Singleton<GameController>.Instance.Game.SetCurrentSystemQuestCompleted(true);
            Singleton<GameController>.Instance.Game.SetCurrentSystemQuestLastAttemptStatus(StarSystem.LastAttempStatus.Succeed);
          }
          else if (cause == QuestFinishCause.Lose)
          {
            Singleton<GameController>.Instance.Game.SetCurrentSystemQuestLastAttemptStatus(StarSystem.LastAttempStatus.Failed);
          }
        }
      }
      else if (finishedQuestType == QuestType.SpaceQuest)
      {
        AddOccuredSpaceEventName(QuestState.questName, cause == QuestFinishCause.Win);
      }

      // Applies the quest's final parameters before the state is cleared. This needs
      // QuestState.quest to be set.
      var oldParams = new PlayerParams();
      QuestState.quest.ExportParams(oldParams);
      UpdatePlayerParams(oldParams, QuestState.quest);
    }

    // The base is captured before QuestState is cleared, for the debt-penalty check below.
    var spaceBase = QuestState != null ? QuestState.spaceBase : null;
    QuestState = null;

    var prisonNeeded = false;
    // Evaluated after the quest is cleared and its parameters applied, so it uses the final fuel
    // and money.
    if (isTimeToCheckPrisonSequenceIsNeeded)
      prisonNeeded = ShouldGoToPrison();

    if (QuestFinished != null)
      QuestFinished(finishedQuestName, finishedQuestType, cause);

    FireStateChangedEvent();

    // Losing a base quest starts the debt penalty quest. A follow-up below can replace it, because
    // each start overwrites QuestState.
    if (spaceBase != null)
    {
      if (cause == QuestFinishCause.Lose)
      {
        StartDebtPenaltyQuest();
      }
    }

    // Follow-ups: losing the debt penalty quest leads to prison. The two named episodes lead to
    // the final quest. The arrest quest leads to prison. Leaving prison still stranded starts a
    // compensation quest, and winning prison clears the loan bonus. Otherwise a stranded player is
    // arrested.
    if (spaceEventQuestModel != null && finishedQuestName == spaceEventQuestModel.GetSpecialSpaceQuest(SpecialQuestType.DebtPenaltyQuest).questName && cause == QuestFinishCause.Lose)
    {
      StartPrisonQuest();
    }
    else if (finishedQuestName == "Episode06a" || finishedQuestName == "Episode06b")
    {
      StartFinalQuest();
    }
    else if (finishedQuestName == UnexpectedArrestQuestName)
    {
      StartPrisonQuest();
    }
    else if (finishedQuestName == PrisonQuestName)
    {
      if (ShouldGoToPrison())
      {
        StartSpaceQuest(cause == QuestFinishCause.Win ? PrisonCompensationQuestName : PrisonJailbreakCompensationQuestName);
      }
      if (cause == QuestFinishCause.Win)
      {
        GetInventory().LoanBonus.Clear();
      }
    }
    else if (prisonNeeded)
    {
      StartPrisonSequence();
    }
  }

  private void StartDebtPenaltyQuest()
  {
    StartSpaceQuest(spaceEventQuestModel.GetSpecialSpaceQuest(SpecialQuestType.DebtPenaltyQuest).questName);
  }

  private void StartPrisonQuest()
  {
    StartStandaloneQuest(PrisonQuestName);
  }

  /// <summary>
  /// Attaches the quest object and raises events only when it actually changes.
  /// </summary>
  public void UpdateQuestState(Quest quest)
  {
    if (questState != null && questState.quest != quest)
    {
      questState.quest = quest;
      if (QuestChanged != null)
        QuestChanged();
      FireStateChangedEvent();
    }
  }

  /// <summary>
  /// Stores the current page of the running quest. The state event is raised only once a quest
  /// object is attached.
  /// </summary>
  public void UpdateQuestState(DateTime dateTime, string text, string loadedImageName, string parametersText, List<Answer> answers)
  {
    if (questState == null) return;

    questState.questDate = dateTime;
    questState.text = text;
    questState.imageName = loadedImageName;
    questState.parameters = parametersText;
    questState.answers = answers;

    if (questState.quest != null)
      FireStateChangedEvent();
  }

  public void StartStandaloneQuest(string name)
  {
    QuestState = new QuestState
    {
      questName = name,
      questType = QuestType.StandaloneQuest,
    };
  }

  /// <summary>
  /// Returns int.MaxValue when no other system lies in a visible sector.
  /// </summary>
  public int FindNearestVisibleStarDistance()
  {
    var currentSystem = GetPlayerStarSystem();

    var minDistance = int.MaxValue;

    for (var s = 0; s < galaxy.sectors.Count; s++)
    {
      var sector = galaxy.sectors[s];
      if (sector.IsVisible)
      {
        for (var i = 0; i < sector.starSystems.Count; i++)
        {
          var starSystem = sector.starSystems[i];
          if (starSystem != currentSystem)
          {
            var distance = Singleton<GameController>.Instance.GetDistanceGameUnits(starSystem, currentSystem);
            if (distance < minDistance)
              minDistance = distance;
          }
        }
      }
    }

    return minDistance;
  }

  /// <summary>
  /// True when the player is stranded: no teleport charge, and fuel plus what money can buy is
  /// below the distance to the nearest visible star. Fuel 2, money 40 at price 35 gives 2 + 1 = 3,
  /// which is less than a distance of 4, so the result is true. Without a galaxy it is always
  /// false.
  /// </summary>
  public bool ShouldGoToPrison()
  {
    if (galaxy == null)
    {
      return false;
    }

    if (CanTeleport())
    {
      return false;
    }

    var nearestStarDistance = FindNearestVisibleStarDistance();

    var maxFuelPlayerCanBuy = GetMaxFuelPlayerCanBuy();
    return Fuel + maxFuelPlayerCanBuy < nearestStarDistance;
  }

  public void StartPrisonSequence()
  {
    StartSpaceQuest(UnexpectedArrestQuestName);
  }

  public void UpdateState()
  {
    FireJumpRadiusChangedEvent();
    FireFuelChangedEvent();
    FireMoneyChangedEvent();
  }

  /// <summary>
  /// Each scanned or scan-disabled system adds 10 percent. A base of 100 with 5 such systems and no
  /// bonus costs 150.
  /// </summary>
  public int GetScanPrice(StarSystem starSystem)
  {
    var stimulantData = inventory.GetAggregateStimulantData();
    var globalPriceBonus = stimulantData.globalPriceBonus;
    var scannedSystemCount = GetScannedSystemCount();
    return Mathf.CeilToInt(starSystem.scanPriceCredits*(1f + scannedSystemCount/10f)*(1f + globalPriceBonus));
  }

  private int GetScannedSystemCount()
  {
    var count = 0;

    for (int i = 0; i < galaxy.sectors.Count; i++)
    {
      var sector = galaxy.sectors[i];
      for (int j = 0; j < sector.starSystems.Count; j++)
      {
        var starSystem = sector.starSystems[j];
        if (starSystem.ScanState == ScanState.Scanned || starSystem.ScanState == ScanState.ScanDisabled)
          count++;
      }
    }

    return count;
  }

  public float GetFuelPrice()
  {
    var stimulantData = inventory.GetAggregateStimulantData();
    var globalPriceBonus = stimulantData.globalPriceBonus;
    return Game.FuelPrice*(1f + globalPriceBonus);
  }


  /// <summary>
  /// Shown at most once per visited-messenger count, with a 20 percent chance on each call. If the
  /// roll fails, a later call can still show it.
  /// </summary>
  public bool CheckShouldSeePostMessengerDialog()
  {
    var index = GetVisitedMessengerCount();
    if (lastSeenPostMessengerDialog == index)
    {
      return false;
    }

    if (UnityEngine.Random.value <= 0.2f)
    {
      ShowPostMessengerDialog(index);
      lastSeenPostMessengerDialog = index;
      return true;
    }
    return false;
  }

  void ShowPostMessengerDialog(int index)
  {
    var questName = spaceEventQuestModel.GetPostMessengerEvent(index);
    StartSpaceQuest(questName);
  }

  /// <summary>
  /// Type Base means FinishQuest skips the stranded check and starts the debt penalty quest when
  /// this quest is lost.
  /// </summary>
  public void StartSpaceBaseQuest(string questName, SpaceBase spaceBase)
  {
    QuestState = new QuestState
    {
      questName = questName,
      attackerType = AttackerType.None,
      spaceBase = spaceBase,
      questType = QuestType.Base,
    };
  }

  public void StartFightQuest()
  {
    QuestState = new QuestState
    {
      questName = "Fight",
      attackerType = AttackerType.Pirate,
      questType = QuestType.SpaceQuest,
    };
  }

  public int GetRevealedSectorCount()
  {
    var count = 0;
    for (int i = 0; i < galaxy.sectors.Count; i++)
    {
      var sector = galaxy.sectors[i];

      if (sector.IsVisible)
        count++;
    }

    return count;
  }

  /// <summary>
  /// A delivery whose value is set but whose time has run out is cleared. isJustDelayedDelivery is
  /// then true until the next call. An active delivery whose destination is the player's system
  /// starts the delivery quest and returns true.
  /// </summary>
  public bool CheckDelivery()
  {
    var deliveryBonus = GetInventory().Delivery;

    var isJustDelayed = deliveryBonus.value != 0 && !(deliveryBonus.remainingDuration > 0);
    if (isJustDelayed)
    {
      deliveryBonus.value = 0;
      isJustDelayedDelivery = true;
    }
    else
    {
      isJustDelayedDelivery = false;
    }

    var isActive = deliveryBonus.IsActive();
    if (!isActive) return false;

    if (deliveryBonus.destinationStarSystem == GetPlayerStarSystem())
    {
      StartSpaceQuest(spaceEventQuestModel.GetSpecialSpaceQuest(SpecialQuestType.DeliveryQuest).questName);
      return true;
    }

    return false;
  }

  /// <summary>
  /// Must be set before AddDays, GetQuestReward, GetEnemyAttackRate or ExportParams, which all read
  /// classData.
  /// </summary>
  public void SetClassData(CharacterClassData characterClassData)
  {
    this.classData = characterClassData;
  }

  public float GetEnemyAttackRate()
  {
    return classData.attackRate;
  }

  /// <summary>
  /// CanJump returns only the first four values.
  /// </summary>
  public enum JumpState
  {
    CanJump,
    CanNotJumpNotEnoughtFuel,
    CanNotJumpWeakEngine,
    CanNotJumpSameSystem,
    Teleport,
    Browsing
  }

  public delegate void QuestFinishedDelegate(string questName, QuestType questType, QuestFinishCause cause);

  public delegate void QuestStartedDelegate(string questName, QuestType questType);
}
