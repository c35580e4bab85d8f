/*
 * Wires the Space scene by hand. Build creates the root, then the jump animator and the galaxy map
 * with its camera, then the space camera orbit and the switch controller. After those come the
 * space canvas UI and the quest panel, and root is activated at the very end. Each helper returns
 * the component it configured, so references flow onward: the map renderer goes to the switcher,
 * the scene controller and the tutorial, and the ButtonStateController collects buttons from most
 * helpers. AddShipPrefabs runs separately and registers ship prefabs under the names Build hands
 * to the scene controller. PrefabClick lets prefab buttons call a method by name.
 */
using System.Collections.Generic;
using System.Linq;
using Lean;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the Space scene (the ship in space and the galaxy map) as its scene file would hold it:
/// the map with its camera and jump button, the side panel with docking buttons, the scan, fuel and
/// teleport panels, the quest panel for base and space quests, and the controllers joining them.
/// Objects come in the order their Awake/OnEnable need each other.
/// </summary>
public static class SpaceScene {
    /// <summary>
    /// Ship type ids run 0 to 2. AddShipPrefabs and Build both derive prefab names from this count
    /// through ShipPrefabName, so changing it changes both lists together.
    /// </summary>
    public const int ShipTypes = 3;

    public static void Build() {
        // Unity runs Awake and OnEnable when an object first becomes active in the hierarchy, so
        // activating root only at the end lets those calls see every reference already assigned.
        var root = Inspector.Inactive("Space");
        var eventSystem = Inspector.Child<EventSystem>(root.transform, "EventSystem");
        Inspector.Child<UIHierarchyController>(root.transform, "UIHierarchy");
        var icons = Inspector.Child<IconProvider>(root.transform, "Icons");

        // The jump animator comes first because the map, the delivery-failed listener and the
        // quest starter all hold it.
        var jumpAnimator = Inspector.Child<JumpAnimatorController>(root.transform, "JumpAnimator");
        jumpAnimator.jumpEffect = Effect(jumpAnimator, "JumpEffect");
        jumpAnimator.teleportEffect = Effect(jumpAnimator, "TeleportEffect");
        Inspector.Child<DeliveryFailedListener>(root.transform, "DeliveryFailed").jumpAnimatorController = jumpAnimator;

        // Map also creates the map camera and its CameraControl, which the switcher reads back
        // from the renderer, so this call must precede the switcher's setup.
        var map = Map(root.transform, jumpAnimator, eventSystem);
        var spaceCamera = Inspector.Child<Camera>(root.transform, "SpaceCamera");
        var orbit = Inspector.Child<CameraOrbit>(root.transform, "SpaceCameraOrbit");
        orbit.cameraTransform = spaceCamera.transform;
        // The Ship object is the orbit target and later also scene.shipModelParent, so the ship
        // model hangs under what the camera orbits.
        orbit.target = Inspector.Child<Transform>(root.transform, "Ship");

        var switcher = Inspector.Child<SpaceMapSwitchController>(root.transform, "Switch");
        switcher.galaxyRenderer = map;
        switcher.spaceCamera = spaceCamera;
        switcher.spaceBackgroundCamera = Inspector.Child<Camera>(root.transform, "SpaceBackgroundCamera");
        switcher.spaceCanvas = Inspector.Child<Canvas>(root.transform, "SpaceCanvas");
        switcher.spaceCameraOrbit = orbit;
        switcher.mapCamera = map.camera;
        switcher.mapCanvas = Inspector.Child<Canvas>(root.transform, "MapCanvas");
        switcher.mapCameraControl = map.zoomController;
        // One clip, given only its name.
        switcher.spaceSounds = new[] { new AudioClip { name = "Space" } };

        // The space canvas found for the switcher is reused as the parent of all space UI below,
        // so switcher.spaceCanvas must be set first.
        var ui = switcher.spaceCanvas.transform;
        var buttons = Inspector.Child<ButtonStateController>(ui, "ButtonStates");
        var scene = Inspector.Child<SpaceSceneContoller>(ui, "SpaceScene");
        scene.galaxyRenderer = map;
        scene.switchController = switcher;
        scene.buttonStateController = buttons;
        scene.fuelIndicator = Indicator(ui, "Fuel");
        scene.structureIndicator = Indicator(ui, "Structure");
        scene.creditsIndicator = Inspector.Child<TextMeshProUGUI>(ui, "Credits");
        scene.questToggleImage = Inspector.Child<Image>(ui, "QuestToggle");
        scene.shipModelParent = orbit.target;
        // With ShipTypes 3 this yields Ships/Ship0, Ships/Ship1 and Ships/Ship2, the same keys
        // AddShipPrefabs registers.
        scene.shipPrefabNames = Enumerable.Range(0, ShipTypes).Select(ShipPrefabName).ToArray();

        // Each Button call wires the click to a scene handler and returns the Button, which
        // ButtonStateController also holds; BackToSpace is looked up under the map canvas, not the
        // space UI.
        buttons.buttonMap = Button(ui, "Map", scene.OnGalaxyMapButtonClicked);
        buttons.spaceButton = Button(switcher.mapCanvas.transform, "BackToSpace", scene.OnBackToMapButtonClicked);
        buttons.buttonScan = Button(ui, "Scan", scene.OnScanButtonClicked);
        // Chained assignment: ButtonStateController and the scene controller hold the same refuel
        // Button, and the interaction controller is added to that object.
        buttons.refuelButton = scene.refuelButton = Button(ui, "Refuel", scene.OnRefuelButtonClicked);
        scene.refuelButton.gameObject.AddComponent<RefuelButtonInteractionController>();
        // TextPanel needs the scene controller for the StartQuest handler, ButtonStateController
        // for the tab, docking and start buttons, and the space camera for its
        // SpaceCameraAnimator.
        var textPanel = TextPanel(ui, scene, buttons, icons, spaceCamera);
        scene.textPanelController = textPanel;
        // The scene controller and ButtonStateController share one ScanPanelController.
        scene.scanPanelController = buttons.scanPanelController = ScanPanel(ui, buttons, icons);
        scene.fuelPanelController = FuelPanel(ui, buttons);
        var luck = Inspector.Child<TextMeshProUGUI>(ui, "LuckValue");
        // LuckValueText is given the TextMeshProUGUI that sits on its own object.
        luck.gameObject.AddComponent<LuckValueText>().text = luck;
        MessengerCounter(ui);

        // The quest panel is a child of the space UI. Runner builds the QuestRunner inside it, and
        // QuestStarter receives the panel, its title, its icon and its buttons.
        var questPanel = Inspector.Inactive("QuestPanel", ui);
        var runner = Runner(questPanel.transform);
        var starter = Inspector.Child<QuestStarter>(root.transform, "QuestStarter");
        starter.spaceMapSwitchController = switcher;
        starter.questPanel = questPanel;
        starter.questRunner = runner;
        starter.iconProvider = icons;
        starter.jumpAnimatorController = jumpAnimator;
        starter.questPanelTitle = Inspector.Child<TextMeshProUGUI>(questPanel.transform, "Title");
        starter.questPanelIcon = Inspector.Child<Image>(questPanel.transform, "Icon");
        // Undock is stored twice: as a Button for ButtonStateController and as a GameObject for
        // the starter.
        buttons.undockButton = Button(questPanel.transform, "Undock", runner.OnUndockButtonClicked);
        starter.undockButton = buttons.undockButton.gameObject;
        // ShowMap reuses the Map button's handler, scene.OnGalaxyMapButtonClicked.
        starter.showMapButton = Button(questPanel.transform, "ShowMap", scene.OnGalaxyMapButtonClicked).gameObject;

        // The tutorial references the text panel, scene, starter, switcher, map renderer and
        // runner, so it is wired after all of them; ButtonStateController then gets the tutorial
        // back.
        var tutorial = Inspector.Child<TutorialController>(root.transform, "Tutorial");
        tutorial.textPanelController = textPanel;
        tutorial.spaceSceneContoller = scene;
        tutorial.questStarter = starter;
        tutorial.switchController = switcher;
        tutorial.galaxyRenderer = map;
        tutorial.questRunner = runner;
        // The CanvasGroup is added to the quest panel here; the tutorial holds the only reference
        // to it.
        tutorial.questPanelCanvasGroup = questPanel.AddComponent<CanvasGroup>();
        buttons.tutorialController = tutorial;

        Panels.Space(root);
        root.SetActive(true);
    }

    /// <summary>
    /// The ship prefabs, assets that Resources keeps for the program's life (the Init scene adds them
    /// once): a model whose renderer's material carries the ship's own textures.
    /// </summary>
    public static void AddShipPrefabs() {
        // For i = 1 the prefab Ship1 gets a material named Ship1 with textures Ship1_MainTex,
        // Ship1_BumpMap and Ship1_SpecTex, and is registered under Ships/Ship1.
        for (var i = 0; i < ShipTypes; i++) {
            var ship = Prefab("Ship" + i);
            var material = new Material((Shader)null) { name = "Ship" + i };
            foreach (var map in new[] { "_MainTex", "_BumpMap", "_SpecTex" })
                material.SetTexture(map, new Texture2D { name = "Ship" + i + map });
            ship.AddComponent<MeshRenderer>().sharedMaterial = material;
            // The key must come from ShipPrefabName so it matches scene.shipPrefabNames in Build.
            Resources.Add(ShipPrefabName(i), ship);
        }
    }

    private static string ShipPrefabName(int shipType) {
        // The single source of the ship prefab path: shipType 2 gives Ships/Ship2.
        return "Ships/Ship" + shipType;
    }

    /// <summary>The galaxy map: its camera (zoom and taps), the renderer with its prefabs, the jump button.</summary>
    private static GalaxyRenderer Map(Transform parent, JumpAnimatorController jumpAnimator, EventSystem eventSystem) {
        var camera = Inspector.Child<Camera>(parent, "MapCamera");
        camera.gameObject.AddComponent<UpdateCameraSize>().desiredHalfWidth = 8f;
        // One CameraControl instance is shared by the renderer's zoomController, the jump radius's
        // DottedCircle and, through Build, the switcher's mapCameraControl; it also gets the
        // EventSystem.
        var control = camera.gameObject.AddComponent<CameraControl>();
        control.camera = camera;
        control.eventSystem = eventSystem;

        var renderer = Inspector.Child<GalaxyRenderer>(parent, "Galaxy");
        var map = renderer.transform;
        renderer.camera = camera;
        renderer.zoomController = control;
        // parentTransform is the renderer's own transform, the same map transform under which the
        // fixed children below are looked up.
        renderer.parentTransform = map;
        renderer.jumpAnimatorController = jumpAnimator;
        renderer.strokeMaterial = new Material((Shader)null);
        renderer.animateStrokeOffset = renderer.gameObject.AddComponent<AnimateStrokeOffset>();
        // Stroke and SectorEdge share one shape from EdgePrefab: MeshRenderer, TileableMesh and
        // FixedHeightUV.
        renderer.strokePrefab = EdgePrefab("Stroke");
        renderer.sectorEdgePrefab = EdgePrefab("SectorEdge");
        // The star prefab list holds a single entry.
        renderer.starPrefabs = new List<Transform> { Prefab("Star").transform };
        renderer.starHandlePrefab = Prefab("StarHandle").transform;
        renderer.scannedSystemMarkPrefab = Prefab("ScannedMark").transform;
        renderer.markPrefab = Prefab("Mark").AddComponent<SpriteRenderer>();
        var sectorName = Prefab("SectorName");
        sectorName.AddComponent<LeanLocalizedTextMeshPro>();
        // No TextMeshPro is added here: the sector label's TextMeshPro is read back with
        // GetComponent after the localizer is added, while the system label below adds its own
        // before RaceLabel.
        renderer.sectorNamePrefab = sectorName.GetComponent<TextMeshPro>();
        var systemName = Prefab("SystemName");
        systemName.AddComponent<TextMeshPro>();
        renderer.systemNamePrefab = systemName.AddComponent<RaceLabel>();
        var dot = Prefab("Dot");
        dot.AddComponent<SpriteRenderer>();
        // The dot prefab is kept by its transform after a SpriteRenderer and FixedZoom are put on
        // it.
        renderer.dotPrefab = dot.AddComponent<FixedZoom>().transform;

        renderer.customImage = Inspector.Child<TriangleRenderer>(map, "HiddenSectors");
        // The MeshFilter goes on the HiddenSectors TriangleRenderer's own object.
        renderer.customImage.meshFilter = renderer.customImage.gameObject.AddComponent<MeshFilter>();
        renderer.currentSystemIndicator = Inspector.Child<Transform>(map, "CurrentSystem");
        renderer.currentSystemRadius = Inspector.Child<MeshFilter>(map, "JumpRadius").transform;
        renderer.currentSystemRadius.gameObject.AddComponent<DottedCircle>().zoomController = control;
        renderer.targetSystemIndicatorRenderer = Inspector.Child<SpriteRenderer>(map, "TargetSystem");
        // Renderer and transform of the target marker both point at the same object.
        renderer.targetSystemIndicator = renderer.targetSystemIndicatorRenderer.transform;
        renderer.finalBattleIndicator = Inspector.Inactive("FinalBattle", map).transform;
        renderer.backgroundSpriteRenderer = Inspector.Child<SpriteRenderer>(map, "Background");
        renderer.separator = Inspector.Inactive("Separator", map);
        renderer.finalLocationHint = Inspector.Inactive("FinalLocationHint", map);
        // The info panel gets the map transform as parent and the map camera.
        renderer.infoPanelController = InfoPanel(map, camera);

        // The Jump button calls renderer.ConfirmJump, and its object also carries the JumpButton
        // with its Message text.
        var jumpButton = Button(map, "Jump", renderer.ConfirmJump);
        renderer.jumpButton = jumpButton.gameObject.AddComponent<JumpButton>();
        renderer.jumpButton.messageText = Inspector.Child<TextMeshProUGUI>(jumpButton.transform, "Message");
        renderer.fuelTextLabel = Inspector.Child<TextMeshProUGUI>(map, "FuelLabel");
        renderer.fuelText = Inspector.Child<TextMeshProUGUI>(map, "Fuel");
        return renderer;
    }

    /// <summary>The system's info panel a long tap on the map opens, docked at the star.</summary>
    private static InfoPanelController InfoPanel(Transform parent, Camera camera) {
        // The panel's RectTransform is added here, while InfoCanvas is looked up under the map and
        // InfoDock and InfoArea under InfoCanvas, not under the panel.
        var info = Inspector.Inactive("InfoPanel", parent).AddComponent<InfoPanelController>();
        var t = info.transform;
        info.gameCamera = camera;
        info.canvasTransform = Inspector.Child<RectTransform>(parent, "InfoCanvas");
        info.rectTransform = info.gameObject.AddComponent<RectTransform>();
        info.utilityRectTransform = Inspector.Child<RectTransform>(info.canvasTransform, "InfoDock");
        info.prefferedAreaTransform = Inspector.Child<RectTransform>(info.canvasTransform, "InfoArea");
        info.nameText = Inspector.Child<TextMeshProUGUI>(t, "Name");
        info.sectorNameText = Inspector.Child<TextMeshProUGUI>(t, "Sector");
        info.spectralClassText = Inspector.Child<TextMeshProUGUI>(t, "Class");
        info.racesText = Inspector.Child<TextMeshProUGUI>(t, "Races");
        info.basesLabel = Inspector.Child<TextMeshProUGUI>(t, "BasesLabel");
        info.baseIcon1 = Inspector.Child<Image>(t, "Base1");
        info.baseText1 = Inspector.Child<TextMeshProUGUI>(t, "BaseName1");
        info.baseIcon2 = Inspector.Child<Image>(t, "Base2");
        info.baseText2 = Inspector.Child<TextMeshProUGUI>(t, "BaseName2");
        info.questNameText = Inspector.Child<TextMeshProUGUI>(t, "Quest");
        // Four corner images, Corner0 to Corner3, are kept as their GameObjects in index order.
        info.looses = Enumerable.Range(0, 4).Select(i => Inspector.Child<Image>(t, "Corner" + i).gameObject).ToArray();
        return info;
    }

    /// <summary>The right-hand panel: status, quest and hint tabs, and the two docking buttons.</summary>
    private static TextPanelController TextPanel(Transform parent, SpaceSceneContoller scene, ButtonStateController buttons,
        IconProvider icons, Camera spaceCamera) {
        var panel = Inspector.Child<RectTransform>(parent, "TextPanel").gameObject;
        var text = panel.AddComponent<TextPanelController>();
        // The cast holds because the panel object was found through its RectTransform.
        text.textPanelTransform = (RectTransform)panel.transform;
        text.spaceCameraAnimator = spaceCamera.gameObject.AddComponent<SpaceCameraAnimator>();
        text.arrowImage = Inspector.Child<RectTransform>(panel.transform, "Arrow");
        text.popupArea = Inspector.Child<RectTransform>(panel.transform, "PopupArea");
        text.popupAreaPositionOpen = Inspector.Child<RectTransform>(panel.transform, "PopupOpen");
        text.popupAreaPositionClosed = Inspector.Child<RectTransform>(panel.transform, "PopupClosed");
        // Tabs runs before the docking buttons and the tab contents; it registers the three tab
        // buttons and the hide button with ButtonStateController.
        Tabs(panel.transform, text, buttons);
        text.dockingButton0 = DockingButton(panel.transform, 0, text, icons);
        text.dockingButton1 = DockingButton(panel.transform, 1, text, icons);
        // GetComponent<Button> finds a Button because DockingButton adds its component to the
        // object of a Button obtained through the Button helper.
        buttons.buttonDocking0 = text.dockingButton0.GetComponent<Button>();
        buttons.buttonDocking1 = text.dockingButton1.GetComponent<Button>();

        // Each tab content (Status, Quest, Hints) is a child of the panel with its own view;
        // TextPanelController gets both the object and the view.
        text.statusPanel = Inspector.Inactive("Status", panel.transform);
        var status = text.statusPanel.AddComponent<StatusPanelView>();
        status.toggleBlinker = Blinker(panel.transform, "StatusBlinker");
        // Two prefabs, the teleport entry and a plain Bonus entry; the Luck entry is a scene child
        // passed through Entry, so it gets the same marker, text and click handler.
        status.usableBonusEntryPrefab = TeleportEntryPrefab();
        status.usualBonusEntryPrefub = BonusEntryPrefab("Bonus");
        status.parentTransform = text.statusPanel.transform;
        status.hintGameObject = Inspector.Child<Transform>(text.statusPanel.transform, "NoBonuses").gameObject;
        status.luckIndicator = Entry(Inspector.Child<BonusEntry>(text.statusPanel.transform, "Luck"));
        // The stimulant hint panel sits under the space UI, not under the text panel.
        status.hintPanelController = Inspector.Child<HintPanelController>(parent, "StimulantHint");
        status.hintPanelController.titleText = Inspector.Child<TextMeshProUGUI>(status.hintPanelController.transform, "Title");
        status.hintPanelController.descriptionText = Inspector.Child<TextMeshProUGUI>(status.hintPanelController.transform, "Description");
        text.statusPanelView = status;

        text.questPanel = Inspector.Inactive("Quest", panel.transform);
        text.questPanelEmpty = Inspector.Inactive("NoQuest", panel.transform);
        var quest = text.questPanel.AddComponent<QuestPanelView>();
        quest.nameText = Inspector.Child<TextMeshProUGUI>(quest.transform, "Name");
        quest.descriptionText = Inspector.Child<TextMeshProUGUI>(quest.transform, "Description");
        quest.leftLamp = Inspector.Child<Image>(quest.transform, "SuccessLamp");
        quest.rightLamp = Inspector.Child<Image>(quest.transform, "FailureLamp");
        quest.scrollRect = Inspector.Child<ScrollRect>(quest.transform, "Scroll");
        // StartQuest is looked up under the space UI, registered with ButtonStateController and
        // hidden at build time.
        buttons.buttonStartQuest = Button(parent, "StartQuest", scene.OnStartQuestClicked);
        quest.startQuestButton = buttons.buttonStartQuest.gameObject;
        quest.startQuestButton.SetActive(false);
        text.questPanelView = quest;

        text.miscPanel = Inspector.Inactive("Hints", panel.transform);
        var hints = text.miscPanel.AddComponent<HintPanelView>();
        hints.parentTransform = text.miscPanel.transform;
        // Hint lines reuse the BonusEntry prefab shape under the name Hint.
        hints.hintEntryPrefab = BonusEntryPrefab("Hint");
        hints.toggleBlinker = Blinker(panel.transform, "HintsBlinker");
        text.hintsPanelView = hints;
        return text;
    }

    private static ScanPanelController ScanPanel(Transform parent, ButtonStateController buttons, IconProvider icons) {
        var panel = Inspector.Inactive("ScanPanel", parent);
        var scan = panel.AddComponent<ScanPanelController>();
        // The escape handler sits on the panel's own object and points back to its controller.
        panel.AddComponent<ScanEscapePressHandler>().scanPanelController = scan;
        scan.buttonStateController = buttons;
        scan.iconProvider = icons;
        var t = panel.transform;
        scan.systemNameText = Inspector.Child<TextMeshProUGUI>(t, "SystemName");
        scan.sectorNameText = Inspector.Child<TextMeshProUGUI>(t, "SectorName");
        scan.starClassText = Inspector.Child<TextMeshProUGUI>(t, "StarClass");
        scan.mainRaceText = Inspector.Child<TextMeshProUGUI>(t, "MainRace");
        scan.otherRaceLabel = Inspector.Child<TextMeshProUGUI>(t, "OtherRaceLabel");
        scan.otherRaceText = Inspector.Child<TextMeshProUGUI>(t, "OtherRace");
        scan.basesLabel = Inspector.Child<TextMeshProUGUI>(t, "BasesLabel");
        scan.baseImages = new[] { Inspector.Child<Image>(t, "Base0"), Inspector.Child<Image>(t, "Base1") };
        scan.baseNameTexts = new[] { Inspector.Child<TextMeshProUGUI>(t, "BaseName0"), Inspector.Child<TextMeshProUGUI>(t, "BaseName1") };
        scan.confirmationText = Inspector.Child<TextMeshProUGUI>(t, "Confirmation");
        scan.statusText = Inspector.Child<TextMeshProUGUI>(t, "Status");
        scan.statusTextGameObject = scan.statusText.gameObject;
        scan.priceLabel = Inspector.Child<TextMeshProUGUI>(t, "PriceLabel");
        scan.priceText = Inspector.Child<TextMeshProUGUI>(t, "Price");
        scan.starImage = Inspector.Child<Image>(t, "Star");
        scan.starSprites = new List<Sprite>();
        // Eight sprites, Star0 to Star7, added in index order.
        for (var i = 0; i < 8; i++)
            scan.starSprites.Add(new Sprite { name = "Star" + i });
        // OK and Cancel are shared with ButtonStateController, while ScanClose and ScanStop belong
        // to the panel alone; ScanCancel and ScanClose both call OnCloseButtonClicked.
        buttons.scanOkButton = scan.okButton = Button(t, "ScanOk", scan.OnScanButtonClicked);
        buttons.scanCancelButton = scan.cancelButton = Button(t, "ScanCancel", scan.OnCloseButtonClicked);
        scan.singleOkButton = Button(t, "ScanClose", scan.OnCloseButtonClicked);
        scan.singleCancelButton = Button(t, "ScanStop", scan.OnCancelScanButtonClicked);
        var progress = Inspector.Child<ScanProgressAnimator>(t, "Progress");
        scan.scanProgressGameObject = progress.gameObject;
        progress.maskRectTransform = Inspector.Child<RectTransform>(progress.transform, "Mask");
        // Keyframe's two-argument constructor leaves both tangents at zero, so this curve from
        // (0,0) to (1,1) eases in and out, reading 0.5 at its midpoint.
        progress.animationCurves = new List<AnimationCurve> { new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)) };
        progress.animationDuration = 2f;
        scan.scanProgressAnimator = progress;
        return scan;
    }

    private static FuelPanelController FuelPanel(Transform parent, ButtonStateController buttons) {
        var panel = Inspector.Inactive("FuelPanel", parent);
        var fuel = panel.AddComponent<FuelPanelController>();
        // As with the scan panel, the escape handler shares the panel's object.
        panel.AddComponent<FuelEscapePressHandler>().fuelPanelController = fuel;
        fuel.fuelStatusText = Inspector.Child<TextMeshProUGUI>(panel.transform, "Status");
        fuel.confirmationText = Inspector.Child<TextMeshProUGUI>(panel.transform, "Confirmation");
        var selection = Inspector.Child<SelectionPanelController>(panel.transform, "Selection");
        selection.selectionLabel = Inspector.Child<TextMeshProUGUI>(selection.transform, "Label");
        selection.countScrollBar = Inspector.Child<Scrollbar>(selection.transform, "Count");
        fuel.selectionPanelController = selection;
        // FuelOk is wired but not stored; ButtonStateController holds only Cancel, Minus and Plus.
        Button(panel.transform, "FuelOk", fuel.OnOkButtonClicked);
        buttons.fuelCancelButton = Button(panel.transform, "FuelCancel", fuel.OnCancelButtonClicked);
        // Minus and Plus call the SelectionPanelController, which holds the count scrollbar.
        buttons.fuelMinusButton = Button(panel.transform, "FuelMinus", selection.OnDecreaseButtonClicked);
        buttons.fuelPlusButton = Button(panel.transform, "FuelPlus", selection.OnIncreaseButtonClicked);
        return fuel;
    }

    /// <summary>The messenger counter: its label and one lamp a messenger, lit once visited.</summary>
    private static void MessengerCounter(Transform parent) {
        var counter = Inspector.Child<MessengerCounterView>(parent, "Messengers");
        counter.label = Inspector.Child<TextMeshProUGUI>(counter.transform, "Label");
        counter.indicatorListParent = Inspector.Child<RectTransform>(counter.transform, "Lamps");
        var lamp = Prefab("MessengerLamp").AddComponent<MessengerIndicatorView>();
        lamp.image = lamp.GetComponent<Image>();
        lamp.activeSprite = new Sprite { name = "MessengerVisited" };
        // The not-visited sprite doubles as the lamp image's starting sprite, so the prefab starts
        // out showing it.
        lamp.inactiveSprite = lamp.image.sprite = new Sprite { name = "MessengerNotVisited" };
        counter.messengerIndicatorViewPrefab = lamp;
    }

    /// <summary>The status tab's entry of the usable bonus, the teleport: its charges and the Use button.</summary>
    private static BonusEntry TeleportEntryPrefab() {
        var entry = BonusEntryPrefab("TeleportEntry");
        // The teleport entry is a BonusEntry prefab with TeleportPanelController added, and Count
        // and TeleportUse are looked up under it.
        var teleport = entry.gameObject.AddComponent<TeleportPanelController>();
        teleport.countText = Inspector.Child<TextMeshProUGUI>(entry.transform, "Count");
        teleport.useButton = Inspector.Child<Button>(entry.transform, "TeleportUse");
        var click = teleport.useButton.gameObject.AddComponent<PrefabClick>();
        click.target = teleport;
        // The string must name a public parameterless method of TeleportPanelController, since
        // PrefabClick resolves it only at click time.
        click.method = "OnTeleportButtonClicked";
        return entry;
    }

    /// <summary>The side panel's tab buttons (status, quest, hints) and its hide/show button.</summary>
    private static void Tabs(Transform parent, TextPanelController text, ButtonStateController buttons) {
        var tabs = Inspector.Child<TextPanelTogglesController>(parent, "Tabs");
        // Three colors and three sprite slots, one per tab; the sprite slots are all null.
        tabs.colors = new[] { Color.white, Color.white, Color.white };
        tabs.sprites = new Sprite[3];
        tabs.labelText = Inspector.Child<TextMeshProUGUI>(tabs.transform, "Label");
        tabs.selectorTransform = Inspector.Child<RectTransform>(tabs.transform, "Selector");
        var selector = tabs.selectorTransform.gameObject.AddComponent<ToggleableSelector>();
        selector.currentGroup = Inspector.Child<CanvasGroup>(selector.transform, "Current");
        selector.currentBackground = selector.currentGroup.gameObject.AddComponent<Image>();
        selector.currentIcon = Inspector.Child<Image>(selector.currentGroup.transform, "Icon");
        selector.nextGroup = Inspector.Child<CanvasGroup>(selector.transform, "Next");
        selector.nextBackground = selector.nextGroup.gameObject.AddComponent<Image>();
        selector.nextIcon = Inspector.Child<Image>(selector.nextGroup.transform, "Icon");
        tabs.selector = selector;
        // Each lambda passes its own panel constant to OnToggleClicked, in the order status,
        // quest, hints.
        buttons.stateToggle = Button(tabs.transform, "StatusTab", () => text.OnToggleClicked(TextPanelController.StatusPanel));
        buttons.questToggle = Button(tabs.transform, "QuestTab", () => text.OnToggleClicked(TextPanelController.QuestPanel));
        buttons.miscToggle = Button(tabs.transform, "HintsTab", () => text.OnToggleClicked(TextPanelController.MiscPanel));
        // RectTransforms are added in the same order as the tab buttons, so index 0 is status, 1
        // quest and 2 hints, matching colors and sprites.
        tabs.buttonRectTransforms = new[] { buttons.stateToggle, buttons.questToggle, buttons.miscToggle }
            .Select(b => b.gameObject.AddComponent<RectTransform>()).ToArray();
        buttons.rightPanelToggle = Button(tabs.transform, "HideShowPanel", text.OnHideButtonClicked);
        text.textPanelTogglesController = tabs;
    }

    /// <summary>The quest player of the quest panel (base and space quests); the theme comes after its texts.</summary>
    private static QuestRunner Runner(Transform parent) {
        // The setup follows QuestPlayerScene's runner, plus a quest image, a Parameters child and
        // one fixed theme.
        var runner = Inspector.Child<QuestRunner>(parent, "QuestRunner");
        var t = runner.transform;
        runner.questTextScrollRect = Inspector.Child<ScrollRect>(t, "TextScroll");
        var questText = Inspector.Child<TextMeshProUGUI>(runner.questTextScrollRect.transform, "Text");
        questText.gameObject.AddComponent<ContentSizeFitter>();
        runner.questText = questText.gameObject.AddComponent<ThemeableText>();
        runner.paramsPanel = Inspector.Inactive("Parameters", t);
        runner.parametersTextSizeFitter = Inspector.Child<TextMeshProUGUI>(runner.paramsPanel.transform, "SizeFitter");
        runner.parametersText = Inspector.Child<TextMeshProUGUI>(runner.paramsPanel.transform, "Text");
        runner.questImage = Inspector.Child<RawImage>(t, "Image");
        var answers = Inspector.Child<ScrollRect>(t, "Answers");
        runner.answerList = Inspector.Child<AnswerList>(answers.transform, "AnswerList");
        runner.answerList.scrollRect = answers;
        // The answer button prefab has the same shape as QuestPlayerScene.AnswerButtonPrefab:
        // Button, AnswerButton, Text with LayoutElement, Point image.
        var button = EngineLoop.MakePrefab(new GameObject("AnswerButton"));
        button.AddComponent<Button>();
        var answer = button.AddComponent<AnswerButton>();
        answer.answerText = Inspector.Child<TextMeshProUGUI>(button.transform, "Text");
        answer.answerText.gameObject.AddComponent<LayoutElement>();
        answer.actionPointImage = Inspector.Child<Image>(button.transform, "Point");
        runner.answerList.answerButtonPrefab = button.transform;

        var theme = Inspector.Child<ThemeApplier>(parent, "Theme");
        theme.useMainThemeAndSize = false;
        // useMainThemeAndSize is off and the single theme sets only a white main color.
        theme.themes = new List<ThemeApplier.Theme> { new ThemeApplier.Theme { mainColor = Color.white } };
        // Chained assignment gives runner, quest text and answer list the same ThemeApplier.
        runner.themeApplier = runner.questText.themeApplier = runner.answerList.themeApplier = theme;
        return runner;
    }

    private static GameObject Effect(JumpAnimatorController animator, string name) {
        // Each effect is a child of the animator and carries an escape handler that refers back to
        // that animator.
        var effect = Inspector.Inactive(name, animator.transform);
        effect.AddComponent<JumpAnimationEscapePressHandler>().jumpAnimatorController = animator;
        return effect;
    }

    private static DockingButton DockingButton(Transform parent, int index, TextPanelController panel, IconProvider icons) {
        // The lambda captures index, so button 0 calls OnDockingButtonClicked(0) and button 1
        // calls it with 1; the DockingButton component goes on the Button's own object.
        var dock = Button(parent, "Docking" + index, () => panel.OnDockingButtonClicked(index)).gameObject.AddComponent<DockingButton>();
        dock.baseImage = Inspector.Child<Image>(dock.transform, "Base");
        dock.nameText = Inspector.Child<TextMeshProUGUI>(dock.transform, "Name");
        dock.dockingCountText = Inspector.Child<TextMeshProUGUI>(dock.transform, "DockingCount");
        dock.iconProvider = icons;
        return dock;
    }

    private static Indicator Indicator(Transform parent, string name) {
        // For name Fuel the children are FuelText, FuelMask and FuelFill under the same parent;
        // each Set returns the indicator, which allows the chain.
        var indicator = Inspector.Child<Indicator>(parent, name)
            .Set("text", Inspector.Child<TextMeshProUGUI>(parent, name + "Text"))
            .Set("maskTransform", Inspector.Child<RectTransform>(parent, name + "Mask"))
            .Set("fillTransform", Inspector.Child<RectTransform>(parent, name + "Fill"));
        // fillImage is read back through Get("fillTransform"), so fillTransform must be set before
        // this line.
        return indicator.Set("fillImage", ((RectTransform)indicator.Get("fillTransform")).gameObject.AddComponent<Image>());
    }

    private static ToggleBlinker Blinker(Transform parent, string name) {
        var blinker = Inspector.Child<ToggleBlinker>(parent, name);
        // Each blinker starts with an empty curve and an empty settings list.
        blinker.animationCurve = new AnimationCurve();
        blinker.blinkSettings = new List<ToggleBlinker.BlinkSetting>();
        return blinker;
    }

    private static BonusEntry BonusEntryPrefab(string name) {
        // Every bonus or hint prefab is a Prefab plus the fields Entry fills.
        return Entry(Prefab(name).AddComponent<BonusEntry>());
    }

    /// <summary>A bonus or hint line: its marker and text; a stimulant's line opens its hint when clicked.</summary>
    private static BonusEntry Entry(BonusEntry entry) {
        entry.markerImage = Inspector.Child<Image>(entry.transform, "Marker");
        entry.bonusText = Inspector.Child<TextMeshProUGUI>(entry.transform, "Text");
        // The marker and text are looked up under the entry itself; the click handler is added to
        // every entry, prefab or scene child.
        entry.gameObject.AddComponent<PointerClickHandler>();
        return entry;
    }

    private static TileableMesh EdgePrefab(string name) {
        var edge = Prefab(name);
        edge.AddComponent<MeshRenderer>();
        // The TileableMesh is returned, while the MeshRenderer and FixedHeightUV stay on the same
        // object.
        var mesh = edge.AddComponent<TileableMesh>();
        edge.AddComponent<FixedHeightUV>();
        return mesh;
    }

    private static GameObject Prefab(string name) {
        // Every prefab here goes through EngineLoop.MakePrefab with a new, named GameObject.
        return EngineLoop.MakePrefab(new GameObject(name));
    }

    private static Button Button(Transform parent, string name, UnityEngine.Events.UnityAction onClick) {
        var button = Inspector.Child<Button>(parent, name);
        // A null onClick leaves the button without a listener, but the button is still returned.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }
}

/// <summary>
/// A button's click handler as a prefab's scene data holds it: Instantiate copies no run-time
/// listeners, so the clone adds one on Awake calling method on its own copy of target.
/// </summary>
public class PrefabClick : MonoBehaviour {
    /// <summary>
    /// The component whose method is called; it must sit on the same prefab so the clone refers to
    /// its own copy.
    /// </summary>
    public MonoBehaviour target;
    public string method;

    private void Awake() {
        // The lookup runs at each click: GetMethod with only a name finds public methods, and
        // Invoke passes no arguments, so method must name a public parameterless method on
        // target's runtime type; a Button must already be on this object at Awake.
        GetComponent<Button>().onClick.AddListener(() => target.GetType().GetMethod(method).Invoke(target, null));
    }
}
