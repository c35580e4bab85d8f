/*
 * Loads game settings from serialized fields and text assets, builds a new game on a background
 * thread, and answers price and distance queries from the loaded data. Awake checks the engine
 * table, computes the view-to-game-unit scale and parses rewards, stimulants and character
 * classes. GenerateGame gathers quest names, quest races and planet names for a language, clears
 * stored quest memory and runs the galaxy generator on a thread. Update polls that thread; when it
 * ends, SetupGame builds the player data and assigns Game, whose setter binds the game and raises
 * GameLoaded before GameGenerated fires. GameFinishedListener hooks GameLoaded and, after the game
 * finishes, waits for the next finished quest before loading the closing scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Assets.Scripts.Game.Bonuses.Stimulants;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A singleton class to store game settings in Editor and transfer them between scenes
/// </summary>
public class GameController : Singleton<GameController>, IConstProvider
{
    /// <summary>
    /// GetStartingDateTime shifts the current date by whole years so the year becomes this value,
    /// keeping month, day and time of day.
    /// </summary>
    private const int StartingYear = 3295;

    /// <summary>
    /// Awake demands exactly four entries; entry i describes engine level i + 1, and entry 0's
    /// power also sets the distance scale.
    /// </summary>
    [SerializeField]
    private EngineLevel[] engineLevels;

    /// <summary>
    /// Entry i describes hull level i + 1; upgrade prices read the entry at the current level,
    /// which is the next level up.
    /// </summary>
    [SerializeField]
    private HullLevel[] hullLevels;

    public TextAsset russianQuestsTextAsset;
    public TextAsset englishQuestsTextAsset;
    public TextAsset russianQuestDescriptionsTextAsset;
    public TextAsset englishQuestDescriptionsTextAsset;
    /// <summary>
    /// Comma-separated alternating quest names and race numbers, paired in GenerateGame.
    /// </summary>
    public TextAsset questRacesTextAsset;

    public event Action StartedGeneratingGame;
    public event Action GameGenerated;
    public event Action GameLoaded;

    /// <summary>
    /// Luck is drawn with the integer Random.Range and max + 1, so both bounds are inclusive; with
    /// 40 and 40 it is always 40.
    /// </summary>
    public int initialLuckMin = 40;

    public int initialLuckMax = 40;

    public int sectorMapPrice = 200;
    public int repairPrice = 10;
    public int pirateDefensePrice = 100;
    public int escortPrice = 300;

    public int defaultQuestReward = 1000;

    public int shieldPricePerLevel = 500;

    /// <summary>
    /// Multiplier from view-space distance to game units, set once in Awake; InnerToView is its
    /// reciprocal.
    /// </summary>
    public float ViewToInner { get; private set; }

    public float InnerToView { get; private set; }

    public TextAsset questInitialRewardsTextAsset;

    public TextAsset stimulantsTextAsset;

    public TextAsset classesTextAsset;

    private Game game;
    private Thread galaxyGeneratorThread;

    private Galaxy galaxy;
    private Language language;
    private GalaxyGenerator galaxyGenerator;
    /// <summary>
    /// Stays null when no reward asset is assigned, and GetInitialQuestReward checks the asset
    /// before touching it.
    /// </summary>
    private Dictionary<string, int> questInitialRewards;

    private string rangerName;

    private int shipType;

    private  List<StimulantData> stimulants;

    private List<CharacterClassData> characterClasses;

    /// <summary>
    /// The setter wires the provider, inventory and class data before GameLoaded, so listeners get
    /// a fully bound game; assigning null skips all of it and raises nothing.
    /// </summary>
    public Game Game
    {
        get { return game; }
        set
        {
            game = value;
            if (game == null)
                return;
            game.SetConstProvider(this);
            game.BindToInventory();
            game.SetClassData(GetCharacterClassData(game.GetPlayerShipType()));

            ListMessengerLocations();

            if (GameLoaded != null)
                GameLoaded();
        }
    }

    private void ListMessengerLocations()
    {
    }

    public void Awake()
    {
        // Checked first because the next line reads entry 0.
        if (engineLevels == null || engineLevels.Length != 4)
            throw new Exception("There should be exactly 4 engine levels");
        // If level-1 power were 100, ViewToInner = 0.62040323 × 100 × 7.746 ≈ 480.6 and
        // InnerToView ≈ 0.00208.
        ViewToInner = 0.62040323f*engineLevels[0].enginePower*Mathf.Sqrt(60);
        InnerToView = 1/ViewToInner;
        ParseQuestInitialRewardsTextAsset();

        // JsonUtility needs an object at the root, so each list arrives wrapped in a container
        // field.
        var stimulantsData = JsonUtility.FromJson<Stimulants>(stimulantsTextAsset.text);
        stimulants = stimulantsData.stimulants;

        var characterClassesData = JsonUtility.FromJson<CharacterClasses>(classesTextAsset.text);
        characterClasses = characterClassesData.characterClasses;
    }

    public void GenerateGame(Language language, string rangerName, int shipType)
    {
        this.rangerName = rangerName;
        this.shipType = shipType;

        // Raised before any parsing, so an unsupported language or an unknown planet-name file
        // throws after listeners were told generation began.
        if (StartedGeneratingGame != null)
            StartedGeneratingGame();

        this.language = language;
        string languageString = language.GetString();
        TextAsset questNamesTextAsset;
        switch (language)
        {
            case Language.English:
                questNamesTextAsset = englishQuestsTextAsset;
                break;
            case Language.Russian:
                questNamesTextAsset = russianQuestsTextAsset;
                break;
            default:
                throw new ArgumentOutOfRangeException("language", language, null);
        }
        // Split keeps surrounding spaces and empty entries, so names must be listed without spaces
        // after the commas.
        var questNames = new List<string>(questNamesTextAsset.text.Split(','));

        var planetNamesTextAssets = Resources.LoadAll<TextAsset>("PlanetNames/" + languageString);
        var questRaces = new Dictionary<string, Race>();
        var questRacesStrings = questRacesTextAsset.text.Split(',');
        // Integer halving pairs tokens and drops an odd trailing token: "A,1,B,2" maps A to race 1
        // and B to race 2.
        for (int i = 0; i < questRacesStrings.Length/2; i++)
        {
            questRaces[questRacesStrings[i*2]] = (Race) (byte) int.Parse(questRacesStrings[i*2 + 1]);
        }

        List<string> solarPlanetNames = null;
        var racialPlanetNames = new Dictionary<Race, List<string>>();
        foreach (var planetNamesTextAsset in planetNamesTextAssets)
        {
            // The Solar file is kept apart from the racial lists; without it solarPlanetNames
            // stays null.
            if (planetNamesTextAsset.name == "Solar")
            {
                solarPlanetNames = ParsePlanetNamesFile(planetNamesTextAsset.text);
                continue;
            }
            Race race;
            switch (planetNamesTextAsset.name)
            {
                case "Faeyan":
                    race = Race.Faeyan;
                    break;
                case "Gaalian":
                    race = Race.Gaalian;
                    break;
                case "Human":
                    race = Race.Human;
                    break;
                case "Maloq":
                    race = Race.Maloq;
                    break;
                case "Peleng":
                    race = Race.Peleng;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unknown planet names file: " + planetNamesTextAsset.name);
            }
            racialPlanetNames[race] = ParsePlanetNamesFile(planetNamesTextAsset.text);
        }

        // Memory is cleared for every quest name, including Tutorial and Prison, before those two
        // are left out of generation.
        ClearQuestMemory(questNames);

        questNames.Remove("Tutorial");
        questNames.Remove("Prison");
        galaxyGenerator = new GalaxyGenerator(questNames, questRaces, racialPlanetNames,
            solarPlanetNames, GetEnginePower(1));
        // Only the generation runs on this thread; Update picks up the result and finishes setup
        // on the main thread.
        galaxyGeneratorThread = new Thread(GenerateGalaxy);
        galaxyGeneratorThread.Start();
    }

    private static void ClearQuestMemory(List<string> questNames)
    {
        // Clear quests memory
        var emptyCells = new List<CalculatorMemory.MemoryCell>();
        foreach (var questName in questNames)
        {
            // Stores an empty cell list for each quest, and the single Save afterwards writes all
            // of them at once.
            Prefs.SetCalculatorMemoryData(questName, 0, emptyCells, true);
        }
        PlayerPrefs.Save();
    }

    private static List<string> ParsePlanetNamesFile(string text)
    {
        var names = new List<string>();
        // Splitting on line breaks and '=' turns each "key=name" line into two tokens, so odd
        // positions hold names: "1=Earth\n2=Mars" yields Earth and Mars. An odd token count throws
        // on lines[i + 1].
        var lines = text.Split(new[] {'\r', '\n', '='}, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < lines.Length; i += 2)
        {
            names.Add(lines[i + 1]);
        }
        return names;
    }

    private void GenerateGalaxy()
    {
        galaxyGenerator.Generate();
    }

    private void Update()
    {
        // The field is cleared before SetupGame so the finished thread is handled exactly once.
        if (galaxyGeneratorThread != null && !galaxyGeneratorThread.IsAlive)
        {
            galaxyGeneratorThread = null;
            SetupGame();
        }
    }

    public CharacterClassData GetCharacterClassData(int shipType)
    {
        // Returns the first class whose id matches, or null when none does.
        return characterClasses.Find(c=>c.id == shipType);
    }

    private void SetupGame()
    {
        galaxy = galaxyGenerator.generatedGalaxy;
        var classData = GetCharacterClassData(shipType);
        // The second value is the engine power times 1.5, rounded up: a power of 100 gives 150.
        var playerData = new PlayerData(galaxyGenerator.initialSystem,
            Mathf.CeilToInt(GetEnginePower(classData.defaultEngineLevel)*1.5f),
            GetMaxHullStructure(classData.defaultHullLevel), 
            classData.defaultEngineLevel, classData.defaultHullLevel,
            classData.defaultCannonLevel1, classData.defaultCannonLevel2, classData.defaultCannonLevel3, classData.defaultCannonLevel4, classData.defaultCannonLevel5,
            classData.startMoney, Random.Range(initialLuckMin, initialLuckMax + 1), shipType);
        var startingDateTime = GetStartingDateTime();
        Game = new Game(language, rangerName, playerData, galaxy, startingDateTime, galaxyGenerator.messengers, galaxyGenerator.tutorialQuestSystem);
        FireGameGeneratedEvent();
    }

    private static DateTime GetStartingDateTime()
    {
        int yearAdvance = StartingYear - System.DateTime.Now.Year;
        return System.DateTime.Now.AddYears(yearAdvance);
    }

    /// <summary>
    /// Builds a level-1 trader with fixed values and no galaxy, messengers or tutorial system; the
    /// Game setter still raises GameLoaded, but GameGenerated is not fired.
    /// </summary>
    public void GenerateBulkGame(Language language)
    {
        
        var playerData = new PlayerData(null, Mathf.CeilToInt(GetEnginePower(1) * 1.5f), GetMaxHullStructure(1), 1, 1, 12, 8, 4, 0, 0,
            1000, Random.Range(initialLuckMin, initialLuckMax + 1), Ship.TRADER);
        var startingDateTime = GetStartingDateTime();
        Game = new Game(language, "Default Ranger", playerData, null, startingDateTime, null, null);
    }

    public int GetEnginePower(int engineLevel)
    {
        // Levels outside 1 to the table length snap to the nearest end: 0 reads level 1 and 9
        // reads level 4.
        engineLevel = Mathf.Clamp(engineLevel, 1, engineLevels.Length);
        return engineLevels[engineLevel - 1].enginePower;
    }

    public int GetSectorMapPrice()
    {
        return sectorMapPrice;
    }

    public int GetRepairPrice()
    {
        return repairPrice;
    }

    public int GetEngineUpgradePrice(int currentLevel)
    {
        // With four levels, currentLevel 1 returns entry 1's price, the cost of level 2; at level
        // 4 nothing is left and 0 is returned.
        if (currentLevel < engineLevels.Length)
            return engineLevels[currentLevel].price;
        return 0;
    }

    public int GetCannonUpgradePrice(int currentLevel)
    {
        // Integer division groups levels in fours: 0–3 cost 1000, 4–7 cost 2000, 8–11 cost 4000,
        // and 12 or more cost 0.
        switch (currentLevel / 4)
        {
            case 0:
                return 1000;
            case 1:
                return 2000;
            case 2:
                return 4000;
            default:
                return 0;
        }
    }

    public int GetPitateDefencePrice()
    {
        return pirateDefensePrice;
    }

    public int GetEscortPrice()
    {
        return escortPrice;
    }

    public int GetShieldUpgradePrice(int currentLevel)
    {
        // The price grows with the level: level 5 costs 2500 at the default 500 per level, level 0
        // costs 0, and from 20 on it is 0.
        if (currentLevel < 20)
            return currentLevel*shieldPricePerLevel;
        return 0;
    }

    public int GetHullUpgradePrice(int currentLevel)
    {
        if (currentLevel < hullLevels.Length)
            return hullLevels[currentLevel].price;
        return 0;
    }

    public int GetMaxHullStructure(int hullLevel)
    {
        // Clamped like GetEnginePower so any level maps to a real entry.
        hullLevel = Mathf.Clamp(hullLevel, 1, hullLevels.Length);
        return hullLevels[hullLevel - 1].maxStructure;
    }

    public List<StimulantData> GetStimulantsData()
    {
        return stimulants;
    }

    public StimulantData GetStimulantDataByName(string name)
    {
        // Linear scan that returns the first stimulant with that name, or null.
        for (int i = 0; i < stimulants.Count; i++)
        {
            StimulantData stimulant = stimulants[i];
            if (stimulant.name == name)
                return stimulant;
        }
        return null;
    }

    public void FireGameGeneratedEvent()
    {
        if (GameGenerated != null)
            GameGenerated();
    }

    public int GetDistanceGameUnits(StarSystem starSystem0, StarSystem starSystem1)
    {
        return GetDistanceGameUnits(starSystem0.position, starSystem1.position);
    }

    public int GetDistanceGameUnits(Vector2 position0, Vector2 position1)
    {
        // Rounded up, so any non-zero gap counts as at least one unit: a view distance of 1 at a
        // scale of 480.6 gives 481.
        return Mathf.CeilToInt(Vector2.Distance(position0, position1) * ViewToInner);
    }

    public int GetInitialQuestReward(string questName)
    {
        // No asset means every quest gets the default; with an asset, quests missing from it get
        // 0.
        if (questInitialRewardsTextAsset == null)
            return defaultQuestReward;
        if (questInitialRewards.ContainsKey(questName))
            return questInitialRewards[questName];
        return 0;
    }

    private void ParseQuestInitialRewardsTextAsset()
    {
        // The rewards are parsed only once; repeated calls to Awake keep the first dictionary.
        // Without a reward file there is nothing to parse (see GetInitialQuestReward).
        if (questInitialRewards != null || questInitialRewardsTextAsset == null)
            return;
        questInitialRewards = new Dictionary<string, int>();
        // Blank lines vanish because empty entries are removed.
        var questNameRewardStrings = questInitialRewardsTextAsset.text.Split(new[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
        foreach (var questNameRewardString in questNameRewardStrings)
        {
            // "Quest1 = 1500" splits into Quest1 and 1500; names containing spaces produce more
            // than two parts and the line is skipped.
            var nameReward = questNameRewardString.Split(new[] {'=', ' '}, StringSplitOptions.RemoveEmptyEntries);
            if (nameReward.Length != 2)
                continue;
            try
            {
                var reward = int.Parse(nameReward[1]);
                // A repeated name keeps the value from its last line.
                questInitialRewards[nameReward[0]] = reward;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                // An unparsable number is logged and the quest falls back to defaultQuestReward.
                questInitialRewards[nameReward[0]] = defaultQuestReward;
            }
        }
    }

    public void GetQuestDescription(StarSystem starSystem, Action<string> onGetDescription)
    {
        // Reads the language from the current game, so a Game must be assigned before this is
        // called.
        var path = "QuestDescriptions/" + game.language.GetString() + "/" + starSystem.QuestName;
        StartCoroutine(GetQuestDescription(path, onGetDescription));
    }

    private static IEnumerator GetQuestDescription(string path, Action<string> onGetDescription)
    {
        var questDescriptionRequest = Resources.LoadAsync<TextAsset>(path);
        // Yielding the request resumes the coroutine once the asynchronous load has completed.
        yield return questDescriptionRequest;
        // When no description exists at the path, the callback is never invoked.
        if (questDescriptionRequest.asset != null)
        {
            onGetDescription(((TextAsset) questDescriptionRequest.asset).text);
        }
    }

    /// <summary>
    /// Serializable so Unity can fill the level arrays from the inspector.
    /// </summary>
    [Serializable]
    public struct EngineLevel
    {
        public int enginePower;
        public int price;
    }

    [Serializable]
    public struct HullLevel
    {
        public int maxStructure;
        public int price;
    }

}

/// <summary>
/// Follows a game from load to end: GameLoaded subscribes to GameFinished, and the finish
/// subscribes to the next QuestFinished, which picks the scene; each handler removes itself so it
/// runs once per game.
/// </summary>
public class GameFinishedListener : MonoBehaviour
{
    public GameController gameController;

    private void Start()
    {
        gameController.GameLoaded += OnGameLoaded;
    }

    private void OnGameLoaded()
    {
        gameController.Game.GameFinished += OnGameFinished;
    }

    /// <summary>
    /// Only ever set to true, so after one lost game every later finish on this component also
    /// loads the Final scene.
    /// </summary>
    private bool isLost;
    private void OnGameFinished(bool success)
    {
        gameController.Game.GameFinished -= OnGameFinished;
        if (!success)
            isLost = true;
        gameController.Game.QuestFinished += OnQuestFinished;
    }

    private void OnQuestFinished(string questName, QuestType questType, QuestPlayer.QuestFinishCause cause)
    {
        gameController.Game.QuestFinished -= OnQuestFinished;
        if (isLost)
        {
            // The scene state is set before loading so the Final scene opens in its death variant.
            FinalSceneController.sceneState = FinalSceneController.SceneState.Death;
            SceneLoader.Instance.LoadLevel("Final", false);                
        }
        else
        {
            SceneLoader.Instance.LoadLevel("Credits", true);
        }
    }
}
