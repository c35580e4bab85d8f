/*
 * Builds the persistent Init hierarchy in code: one root that carries the game's controllers, with
 * child objects for music, sound, the dialog box, the scene fader and the FPS counter. Objects are
 * made inactive or placed under an inactive parent, given their field values, and woken only by
 * the final SetActive on the root, so no Awake in that tree runs before its references are wired.
 * The GameController made first is handed to the save, new-game, achievement and finish
 * components. Panels.Init at the end looks up components added earlier on the root, so it must
 * stay after them.
 */
using System.Collections.Generic;
using CodeStage.AdvancedFPSCounter;
using DlcSupport;
using Lean;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The Init scene: the persistent objects that the game's singletons and the main menu need,
/// with the values the scene file would give their inspector fields.
/// </summary>
public static class InitScene {
    public static void Build() {
        var root = Inspector.Inactive("Init");

        var localization = root.AddComponent<LeanLocalization>();
        // One loader per language, both on the same root; AddLoader gives each the text asset
        // Translations/ followed by the language name.
        AddLoader(root, "English");
        AddLoader(root, "Russian");
        root.AddComponent<DefaultLanguageSetter>();

        // Set writes the fields by reflection, walking base types, so private serialized fields
        // are reached too, and it throws MissingFieldException for a name no type in the chain
        // declares. Levels run cheapest first with level 0 free; for example, index 2 gives
        // enginePower 60 for a price of 6000.
        var gameController = root.AddComponent<GameController>()
            .Set("engineLevels", new[] {
                new GameController.EngineLevel { enginePower = 40, price = 0 },
                new GameController.EngineLevel { enginePower = 50, price = 3000 },
                new GameController.EngineLevel { enginePower = 60, price = 6000 },
                new GameController.EngineLevel { enginePower = 70, price = 10000 }
            })
            .Set("hullLevels", new[] {
                new GameController.HullLevel { maxStructure = 100, price = 0 },
                new GameController.HullLevel { maxStructure = 150, price = 2000 },
                new GameController.HullLevel { maxStructure = 200, price = 5000 },
                new GameController.HullLevel { maxStructure = 300, price = 9000 }
            });
        // Resources.Load returns null when no TextAsset sits at the path, so a missing data file
        // leaves the field null instead of failing here.
        gameController.englishQuestsTextAsset = Inspector.Text("Data/QuestsEng");
        gameController.russianQuestsTextAsset = Inspector.Text("Data/QuestsRus");
        gameController.questRacesTextAsset = Inspector.Text("Data/QuestRaces");
        gameController.questInitialRewardsTextAsset = Inspector.Text("Data/QuestInitialRewards");
        gameController.stimulantsTextAsset = Inspector.Text("Data/Stimulants");
        gameController.classesTextAsset = Inspector.Text("Data/Classes");

        // The save and new-game components share the one GameController built above, not copies of
        // it.
        root.AddComponent<SaveController>().gameController = gameController;
        root.AddComponent<NewGameController>().gameController = gameController;

        var sceneLoader = root.AddComponent<SceneLoader>();
        // The Animator and the TransitionStateListener sit on the root itself, while the canvas is
        // a child named FullScreenCanvas.
        sceneLoader.animator = root.AddComponent<Animator>();
        sceneLoader.fullScreenCanvas = Inspector.Child<Canvas>(root.transform, "FullScreenCanvas");
        sceneLoader.transitionStateListener = root.AddComponent<TransitionStateListener>();
        // An empty array rather than null, so the listener starts with no renderers.
        sceneLoader.transitionStateListener.meshRenderers = new MeshRenderer[0];
        sceneLoader.transitionPanelMaterial = new Material((Shader)null);
        // The fade's Image goes on the fade's own child object, it draws on the same canvas as the
        // loader, and fadeAnimation is assigned only once the fade is fully wired.
        var fade = Inspector.Child<FadeAnimation>(root.transform, "Fade");
        fade.image = fade.gameObject.AddComponent<Image>();
        fade.canvas = sceneLoader.fullScreenCanvas;
        sceneLoader.fadeAnimation = fade;

        var model = root.AddComponent<SpaceEventQuestModel>();
        SpaceQuests.Fill(model);

        // Music's own flag is set active below, but it stays inactive in the hierarchy until the
        // root is activated at the end, so MusicPlayer wakes with its mixer, source and tracks in
        // place.
        var music = Inspector.Inactive("Music", root.transform);
        var musicPlayer = music.AddComponent<MusicPlayer>();
        musicPlayer.audioMixer = new AudioMixer();
        musicPlayer.musicAudioSource = music.AddComponent<AudioSource>();
        // Clip makes a silent clip of the given seconds, so these two tracks last 180 and 150
        // seconds.
        musicPlayer.tracks = new List<MusicPlayer.Track> {
            new MusicPlayer.Track { name = "Track 1", clip = Panels.Clip("Track 1", 180) },
            new MusicPlayer.Track { name = "Track 2", clip = Panels.Clip("Track 2", 150) }
        };
        music.SetActive(true);

        var sound = Inspector.Inactive("Sound", root.transform);
        // Two AudioSources are added to the Sound object ahead of SoundManager.
        sound.AddComponent<AudioSource>();
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();
        sound.SetActive(true);

        var dialog = Inspector.Inactive("Dialog", root.transform);
        dialog.AddComponent<Canvas>();
        dialog.AddComponent<CanvasScaler>();
        // Only this overrider is flagged with isDialogScaler; the one on the settings panel in
        // Panels is left unflagged.
        dialog.AddComponent<PcCanvasOverrider>().isDialogScaler = true;
        var dialogBox = dialog.AddComponent<DialogBoxController>();
        dialogBox.messageText = Inspector.Child<TextMeshProUGUI>(dialog.transform, "Message");
        dialogBox.leftButton = Inspector.Child<Button>(dialog.transform, "Left");
        dialogBox.rightButton = Inspector.Child<Button>(dialog.transform, "Right");
        dialogBox.centralButton = Inspector.Child<Button>(dialog.transform, "Central");
        dialogBox.urlButton = Inspector.Child<Button>(dialog.transform, "Url");
        // The window is its own inactive child, so it stays hidden when the Dialog object is
        // activated just below.
        dialogBox.dialogGameObject = Inspector.Inactive("Window", dialog.transform);
        dialog.SetActive(true);

        var achievements = root.AddComponent<AchievementController>();
        achievements.gameController = gameController;
        achievements.steamAchievementService = root.AddComponent<SteamAchievementService>();

        // The add-ons download from PROGRAM_DLC_URL (a folder URL; default this machine's port 8080).
        var dlcUrl = System.Environment.GetEnvironmentVariable("PROGRAM_DLC_URL") ?? "http://127.0.0.1:8080/";
        // Each winUrl is the folder URL with the add-on name appended by plain concatenation, so
        // the variable needs its trailing slash; without it the name runs into the last path
        // segment.
        root.AddComponent<DlcController>().dlcInfos = new[] {
            new DlcController.DlcInfo { name = "Music", size = 40, type = DlcType.Music,
                downloadedFileLocation = "/DLCs/Music", winUrl = dlcUrl + "Music" },
            new DlcController.DlcInfo { name = "HdTextures", size = 150, type = DlcType.HdTexture,
                downloadedFileLocation = "/DLCs/HdTextures", winUrl = dlcUrl + "HdTextures" }
        };
        root.AddComponent<QuestImageProvider>();
        root.AddComponent<ButtonEventsListener>();
        root.AddComponent<StandaloneQuestStarter>();
        root.AddComponent<GameFinishedListener>().gameController = gameController;

        // The counter object is only created; the returned component is not kept.
        Inspector.Child<AFPSCounter>(root.transform, "FpsCounter");
        SpaceScene.AddShipPrefabs();

        root.AddComponent<DontDestroy>();
        // Not under the kept root: the scene file holds it apart, so it goes with the Init scene.
        new GameObject("AutoLoad").AddComponent<AutoLoadScene>();
        // Panels.Init looks up SaveController and DialogBoxController on the root, so it must come
        // after both are added; it also adds scene music, the settings panel and the in-game menu
        // under the root.
        Panels.Init(root, musicPlayer);
        // Activating the root wakes every child whose own flag is set, with all fields already
        // assigned.
        root.SetActive(true);
    }

    /// <summary>
    /// Each call adds one more loader, so the two calls above leave the root with an English and a
    /// Russian loader, each reading only its own translation asset.
    /// </summary>
    private static void AddLoader(GameObject root, string language) {
        var loader = root.AddComponent<LeanLocalizationLoader>();
        loader.SourceLanguage = language;
        loader.sources = new List<TextAsset> { Inspector.Text("Translations/" + language) };
    }
}
