/*
 * Draws the galaxy map under parentTransform from the game's galaxy, keeps it in step with game
 * events, and turns taps into jump or teleport targets. On the first enable ShowGalaxy builds edge
 * meshes, sector names, a cover over hidden sectors and, for visible sectors, one handle per star
 * system that carries its star, marks and name label. The dictionaries filled while drawing are
 * what the later event handlers use to find systems, edges and sector labels. The State field
 * picks Jump, Teleport or ShowMap mode, which sets the hint and button text, the counter label,
 * the colors and what ConfirmJump does. A tap near a drawn star makes it the target and draws dots
 * from the current system to it; ConfirmJump starts the jump animation, and the game's Jump or
 * Teleport runs only when the animator raises AnimationIsRunning.
 */
using System;
using System.Collections.Generic;
using QuestPlayer;
using UnityEngine;

public class GalaxyRenderer : MonoBehaviour
{
    private GameController gameController;
    public Camera camera;
    public List<Transform> starPrefabs;
    public Transform parentTransform;

    [Header("Strokes")] public TileableMesh strokePrefab;
    public Material strokeMaterial;
    public AnimateStrokeOffset animateStrokeOffset;

    public Transform starHandlePrefab;

    [Header("Sector Edges")] public TileableMesh sectorEdgePrefab;

    [Space(10)] public TriangleRenderer customImage;
    public CameraControl zoomController;

    /// <summary>
    /// Edge colors are chosen by ChangeTileableMeshColor from the visibility of the two sectors an
    /// edge separates: one open and one closed, both open, or both closed.
    /// </summary>
    public Color openCloseEdgeColor = new Color32(255, 186, 0, 255);
    public Color openOpenEdgeColor = new Color32(000, 076, 117, 255);
    public Color closeCloseEdgeColor = new Color32(104, 70, 4, 255);
    /// <summary>
    /// Stays null until ShowGalaxy runs, and OnEnable uses that null to decide whether the map
    /// still has to be drawn.
    /// </summary>
    private List<Sector> sectors;
    public InfoPanelController infoPanelController;

    [Header("Sector Prefs")] public TMPro.TextMeshPro sectorNamePrefab;
    /// <summary>
    /// Only hidden sectors get closeSectorNameColor when drawn; openSectorNameColor is applied
    /// later, when a sector's visibility changes.
    /// </summary>
    public Color openSectorNameColor = new Color32(88, 89, 92, 255);
    public Color closeSectorNameColor = new Color32(104, 70, 4, 255);

    public RaceLabel systemNamePrefab;

    [Space(10)] public UnityEngine.SpriteRenderer markPrefab;

    public Sprite rangersMark;
    public Sprite businessMark;
    public Sprite medicalMark;
    public Sprite scienceMark;
    public Sprite militaryMark;
    public Sprite piratesMark;
    public Sprite questMark;
    public Sprite questFinishedMark;


    public Transform scannedSystemMarkPrefab;

    public Transform currentSystemIndicator;
    public Transform finalBattleIndicator;
    public Transform currentSystemRadius;
    public Transform targetSystemIndicator;
    public Transform dotPrefab;
    public JumpButton jumpButton;
    public TMPro.TextMeshProUGUI fuelTextLabel;
    public TMPro.TextMeshProUGUI fuelText;
    public SpriteRenderer backgroundSpriteRenderer;
    public SpriteRenderer targetSystemIndicatorRenderer;
    public JumpAnimatorController jumpAnimatorController;
    public AudioClip errorJumpAudioClip;
    public GameObject separator;
    public GameObject finalLocationHint;
    /// <summary>
    /// Spacing between the dots of the route line, in the same units as the star positions;
    /// ShowDots divides the route length by it.
    /// </summary>
    public float distancePerDot = 0.2f;
    /// <summary>
    /// Dot objects currently drawn for the route line; HideDots destroys every one and empties the
    /// list.
    /// </summary>
    readonly List<GameObject> dots = new List<GameObject>();
    /// <summary>
    /// Star visual per drawn system. It holds only systems of sectors drawn as visible, so it is
    /// the set that taps are matched against.
    /// </summary>
    readonly Dictionary<StarSystem, Transform> starDictionary = new Dictionary<StarSystem, Transform>();
    /// <summary>
    /// Quest or plain mark for each drawn system, kept so its sprite can be switched to
    /// questFinishedMark later.
    /// </summary>
    readonly Dictionary<StarSystem, SpriteRenderer> questMarks = new Dictionary<StarSystem, SpriteRenderer>();

    /// <summary>
    /// Parent transform for each drawn system's visuals; scanned marks and the final-battle
    /// indicator are attached to it, so a system must have a handle first.
    /// </summary>
    readonly Dictionary<StarSystem, Transform> handles = new Dictionary<StarSystem, Transform>();
    StarSystem targetSystem;
    /// <summary>
    /// Buffer reused on each visibility change to collect a sector's adjacent edges instead of
    /// making a new list.
    /// </summary>
    readonly List<AdjacentEdge> tmpAdjacentEdge = new List<AdjacentEdge>();
    readonly Dictionary<StarSystem, GameObject> scanIndicators = new Dictionary<StarSystem, GameObject>();

    /// <summary>
    /// Both edge maps and the sector label map are created in ShowGalaxy and later used to recolor
    /// the objects drawn there.
    /// </summary>
    Dictionary<AdjacentEdge, TileableMesh> adjacentEdgeToTileableMap;
    Dictionary<VectorLineSegment, TileableMesh> borderEdgeToTileableMap;

    Dictionary<Sector, TMPro.TextMeshPro> sectorToTextMeshProMap;

    /// <summary>
    /// Map mode. Jump checks range and fuel, Teleport skips both checks, and ShowMap only browses,
    /// so its jump button is never set ready.
    /// </summary>
    public enum State
    {
        Jump,
        Teleport,
        ShowMap
    }

    private State state;

    /// <summary>
    /// Raised after the info panel is shown for a long-tapped system.
    /// </summary>
    public event Action<StarSystem> StarSystemInfoAppeared;
    /// <summary>
    /// Raised when a target is picked in Jump or ShowMap mode, with the game's real jump verdict
    /// even in ShowMap, where the button itself shows Browsing.
    /// </summary>
    public event Action<Game.JumpState> JumpStateChanged;

    /// <summary>
    /// Does nothing if the mode is unchanged. The new state is stored before ClearTarget so the
    /// hint text it writes matches the new mode.
    /// </summary>
    public void SetState(State state)
    {
        if (this.state != state)
        {
            this.state = state;
            ClearTarget();
            // The jump-radius circle is shown in Jump and ShowMap and hidden in Teleport.
            currentSystemRadius.gameObject.SetActive(state != State.Teleport);

            if (state == State.Jump || state == State.ShowMap)
            {
                ShowFuel();
                ClearTarget();
                UpdateColors();
            }
            else
            {
                // The fuel fields are reused to show the remaining teleport count in Teleport
                // mode.
                ShowTeleportUsesLeft();
                ClearTarget();
                UpdateColors();
            }
        }
    }

    /// <summary>
    /// Teleport mode tints the background and target indicator toward violet; the other two modes
    /// restore white.
    /// </summary>
    private void UpdateColors()
    {
        if (state == State.Jump || state == State.ShowMap)
        {
            backgroundSpriteRenderer.color = Color.white;
            targetSystemIndicatorRenderer.color = Color.white;
        }
        else
        {
            backgroundSpriteRenderer.color = new Color(1, 0.592f, 1, 1);
            targetSystemIndicatorRenderer.color = new Color(0.678f, 0.667f, 1, 1);
        }
    }

    void Awake()
    {
        
        // Looked up once here; OnEnable reads its Game right away, so this must run before the
        // first enable, which Awake does.
        gameController = FindObjectOfType<GameController>();
        ClearTarget();
        
        // new Material copies the assigned material, so the offset animation changes only this
        // copy, which every spanning-tree stroke then shares.
        strokeMatInstance = new Material(strokeMaterial);
        animateStrokeOffset.StartAnimation(strokeMatInstance);
    }

    void OnEnable()
    {
        var game = gameController.Game;

        // Every handler added here is removed in OnDisable, so disabling and enabling again does
        // not leave duplicate subscriptions.
        game.FuelChanged += OnFuelChanged;
        game.PositionChanged += OnPositionChanged;
        game.JumpRadiusChanged += OnJumpRadiusChanged;
        game.CurrentSystemQuestStatusChanged += OnCurrentSystemQuestStatusChanged;
        game.SystemScanStateChanged += OnSystemScanStateChanged;
        game.SectorVisibilityChanged += OnSectorVisibilityChanged;
        game.TeleportCountChanged += OnTeleportCountChanged;
        game.FinalLocationDiscovered += OnFinalLocationDiscovered;

        zoomController.OnTap += OnTap;
        zoomController.OnLongTap += OnLongTap;

        // The map is drawn on the first enable only; a later enable keeps the objects drawn then.
        if (sectors == null)
        {
            ShowGalaxy();
        }
        // These refresh on each enable because fuel, position and jump radius may have changed
        // while the map was disabled.
        ShowFuel();
        ShowCurrentPosition();
        UpdateJumpRadius();
        UpdateCamera();
    }

    /// <summary>
    /// Centers the camera on the player's system at zoom 2. The system position goes first into the
    /// parent's local map space, then into world space through TransformPoint.
    /// </summary>
    private void UpdateCamera()
    {
        var system = gameController.Game.GetPlayerStarSystem();
        var position = parentTransform.TransformPoint(TransformPosition(system.position));
        zoomController.SetPositionAndZoom(position, 2);
    }

    public void OnDisable()
    {
        var game = gameController.Game;
        game.FuelChanged -= OnFuelChanged;
        game.PositionChanged -= OnPositionChanged;
        game.JumpRadiusChanged -= OnJumpRadiusChanged;
        game.CurrentSystemQuestStatusChanged -= OnCurrentSystemQuestStatusChanged;
        game.SystemScanStateChanged -= OnSystemScanStateChanged;
        game.SectorVisibilityChanged -= OnSectorVisibilityChanged;
        game.TeleportCountChanged -= OnTeleportCountChanged;
        game.FinalLocationDiscovered -= OnFinalLocationDiscovered;

        zoomController.OnTap -= OnTap;
        zoomController.OnLongTap -= OnLongTap;
    }

    private void OnFinalLocationDiscovered(StarSystem starSystem)
    {
        ShowFinalLocationIndicator(starSystem);
    }

    /// <summary>
    /// A count of zero calls SetState(State.Jump), which does nothing if the map is already in Jump
    /// mode.
    /// </summary>
    private void OnTeleportCountChanged(int count)
    {
        // Out of teleports drops back to Jump mode, which also clears any teleport target. The
        // count is shown only in Teleport mode; Jump and ShowMap keep showing the fuel.
        if (count == 0)
        {
            SetState(State.Jump);
        }
        else if (state == State.Teleport)
        {
            ShowTeleportUsesLeft();
        }
    }

    /// <summary>
    /// Runs when a sector is revealed. The recoloring covers the edges between sectors and the
    /// sector's own border, then the sector's routes and systems are drawn, and the cover over
    /// hidden sectors is rebuilt.
    /// </summary>
    private void OnSectorVisibilityChanged(Sector sector)
    {
        tmpAdjacentEdge.Clear();
        gameController.Game.GetAdjacentEdges(sector, tmpAdjacentEdge);
        for (int i = 0; i < tmpAdjacentEdge.Count; i++)
        {
            AdjacentEdge edge = tmpAdjacentEdge[i];
            // The indexer throws if the game returns an edge that ShowAdjacentEdges did not draw,
            // so both must come from the same galaxy.
            var mesh = adjacentEdgeToTileableMap[edge];
            ChangeTileableMeshColor(edge, mesh);
        }

        ShowSectorSpanningTree(sector);
        // ShowSectorSystems adds to dictionaries with Add, which throws on a duplicate key, so a
        // sector's systems can be drawn only once.
        ShowSectorSystems(sector);
        sectorToTextMeshProMap[sector].color = openSectorNameColor;

        for (int i = 0; i < sector.boundarySegments.Count; i++)
        {
            VectorLineSegment vectorLineSegment = sector.boundarySegments[i];
            borderEdgeToTileableMap[vectorLineSegment].UpdateColor(sector.IsVisible
                ? openOpenEdgeColor
                : closeCloseEdgeColor);
        }

        // Rebuilt from all sectors that are still hidden, so the revealed sector drops out of the
        // cover.
        ShowHiddenSectors();
    }

    /// <summary>
    /// Scan states other than Scanned and NotScanned leave the marks unchanged.
    /// </summary>
    private void OnSystemScanStateChanged(StarSystem starSystem, ScanState scanState)
    {
        if (scanState == ScanState.Scanned)
        {
            AddScannedMark(starSystem);
        }
        else if (scanState == ScanState.NotScanned)
        {
            RemoveScannedMark(starSystem);
        }
    }

    /// <summary>
    /// TryGetValue leaves markObject null when the system has no mark, so the remove-and-destroy
    /// step runs only when a mark exists.
    /// </summary>
    private void RemoveScannedMark(StarSystem system)
    {
        GameObject markObject;
        scanIndicators.TryGetValue(system, out markObject);
        if (markObject!=null)
        {
            scanIndicators.Remove(system);
            Destroy(markObject);
        }
    }

    /// <summary>
    /// Assumes the player's system was drawn; the indexer throws if it has no mark.
    /// </summary>
    private void OnCurrentSystemQuestStatusChanged()
    {
        questMarks[gameController.Game.GetPlayerStarSystem()].sprite = questFinishedMark;
    }

    /// <summary>
    /// A short tap either closes the info panel or picks a target, through OnMapClicked; a long tap
    /// opens system info.
    /// </summary>
    private void OnTap(Vector2 screenClickPosition)
    {
        Singleton<ButtonEventsListener>.Instance.PlaySound();
        OnMapClicked(screenClickPosition);
    }

    private void OnLongTap(Vector2 screenClickPosition)
    {
        Singleton<ButtonEventsListener>.Instance.PlaySound();
        ShowInfo(camera, screenClickPosition);
    }

    private void OnFuelChanged()
    {
        ShowFuel();
    }

    /// <summary>
    /// The label is written only when its translation differs, and the fuel value is rewritten on
    /// every call.
    /// </summary>
    private void ShowFuel()
    {
        var newFuelLabelText = "fuel".GetTranslation();
        if (fuelTextLabel.text != newFuelLabelText)
        {
            fuelTextLabel.text = newFuelLabelText;
        }

        fuelText.text = gameController.Game.GetPlayerFuel().ToString();
    }

    private void ShowTeleportUsesLeft()
    {
        var newFuelLabelText = "teleportUsesLeftLabel".GetTranslation();
        if (fuelTextLabel.text != newFuelLabelText)
        {
            fuelTextLabel.text = newFuelLabelText;
        }

        fuelText.text = gameController.Game.GetTeleportUsesLeft().ToString();
    }

    private void OnPositionChanged()
    {
        ShowCurrentPosition();
    }

    /// <summary>
    /// The radius circle follows the current-system indicator, so the range is always drawn around
    /// the player. Both positions come from TransformPosition.
    /// </summary>
    private void ShowCurrentPosition()
    {
        var starSystem = gameController.Game.GetPlayerStarSystem();
        currentSystemIndicator.position = TransformPosition(starSystem.position);
        currentSystemRadius.position = currentSystemIndicator.position;
    }

    private void OnJumpRadiusChanged()
    {
        // Only Jump mode's button depends on the radius: ShowMap only browses and teleport ignores
        // range.
        if (targetSystem != null && state == State.Jump)
        {
            int distance;
            int fuelCosts;
            var jumpState = gameController.Game.CanJump(targetSystem, out distance, out fuelCosts);
            UpdateJumpButton(jumpState, targetSystem, distance, fuelCosts);
        }

        UpdateJumpRadius();
    }

    /// <summary>
    /// The 12.5 factor is the same scale TransformPosition applies to map coordinates, so the
    /// circle lines up with the star positions.
    /// </summary>
    private void UpdateJumpRadius()
    {
        var jumpRadius = gameController.Game.GetJumpRadius();
        var jumpRadiusView = jumpRadius * Singleton<GameController>.Instance.InnerToView * 12.5f;
        currentSystemRadius.GetComponent<DottedCircle>().SetRadius(jumpRadiusView);
    }

    /// <summary>
    /// Order matters: the edge and label maps are filled before any visibility handler can read
    /// them. Borders and names are drawn for every sector, but routes and systems only for visible
    /// ones, and the hidden-sector cover goes on last.
    /// </summary>
    private void ShowGalaxy()
    {
        var galaxy = gameController.Game.galaxy;
        ShowAdjacentEdges(galaxy);
        sectorToTextMeshProMap = new Dictionary<Sector, TMPro.TextMeshPro>();
        borderEdgeToTileableMap = new Dictionary<VectorLineSegment, TileableMesh>();

        sectors = galaxy.sectors;
        for (int i = 0; i < sectors.Count; i++)
        {
            Sector sector = sectors[i];
            ShowBoundaryEdges(sector);
            ShowSectorName(sector);
        }

        for (int i = 0; i < sectors.Count; i++)
        {
            Sector sector = sectors[i];
            
            if (sector.IsVisible)
            {
                ShowSectorSpanningTree(sector);
                ShowSectorSystems(sector);
            }
        }
        ShowHiddenSectors();
    }

    /// <summary>
    /// Each border segment becomes a mesh centered at its midpoint, scaled along x to half its map
    /// length and 0.04 thick, and rotated to its angle. The UV width is length / 0.64, so a segment
    /// 3.2 units long gets a UV width of 5.
    /// </summary>
    private void ShowBoundaryEdges(Sector sector)
    {
        List<VectorLineSegment> edges = sector.boundarySegments;
        for (int i = 0; i < edges.Count; i++)
        {
            VectorLineSegment edge = edges[i];

            TileableMesh sectorEdge = Instantiate(sectorEdgePrefab);
            Transform transform = sectorEdge.transform;
            transform.SetParent(parentTransform, false);

            transform.localPosition = TransformPosition(Vector2.Lerp(edge.p0, edge.p1, 0.5f));
            sectorEdge.UpdateColor(sector.IsVisible ? openOpenEdgeColor : closeCloseEdgeColor);

            Vector2 direction = TransformPosition(edge.p1) - TransformPosition(edge.p0);
            float length = direction.magnitude;
            transform.localScale = new Vector3(length / 2, 0.04f, 1);
            float angle = Mathf.Atan2(direction.y, direction.x);
            transform.localRotation = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg);
            sectorEdge.UpdateUv(new Vector2(length / 0.64f, 1));

            FixedHeightUV fixedHeightUV = sectorEdge.GetComponent<FixedHeightUV>();
            fixedHeightUV.SetDefaultUvWidth(length / 0.64f);
            fixedHeightUV.SetZoomController(zoomController);
            // Keyed by the segment so a later visibility change can recolor this exact mesh.
            borderEdgeToTileableMap[edge] = sectorEdge;
        }
    }

    /// <summary>
    /// The label's text comes from a localized phrase named after the sector. Visible sectors keep
    /// the prefab's color.
    /// </summary>
    private void ShowSectorName(Sector sector)
    {
        var name = Instantiate(sectorNamePrefab);
        name.transform.SetParent(parentTransform, false);
        name.transform.localPosition = TransformPosition(sector.center);
        name.GetComponent<Lean.LeanLocalizedTextMeshPro>().SetPhraseName(sector.name.ToString());
        if (!sector.IsVisible)
        {
            name.color = closeSectorNameColor;
        }

        sectorToTextMeshProMap[sector] = name;
    }

    /// <summary>
    /// Collects the triangles of all hidden sectors and hands them over with TransformPosition as
    /// the point converter; with every sector visible the list is empty.
    /// </summary>
    private void ShowHiddenSectors()
    {
        List<SimpleTriangle> tris = new List<SimpleTriangle>();
        for (int i = 0; i < sectors.Count; i++)
        {
            Sector sector = sectors[i];
            if (!sector.IsVisible)
            {
                tris.AddRange(sector.GetTriangles());
            }
        }

        customImage.DrawTriangles(tris, TransformPosition);
    }

    /// <summary>
    /// Uses the same placement as border edges, but the color comes from both neighboring sectors.
    /// This variant sets no UV directly and relies on FixedHeightUV's default width.
    /// </summary>
    private void ShowAdjacentEdges(Galaxy galaxy)
    {
        List<AdjacentEdge> adjacentEdges = galaxy.adjacentEdges;
        adjacentEdgeToTileableMap = new Dictionary<AdjacentEdge, TileableMesh>();
        for (int i = 0; i < adjacentEdges.Count; i++)
        {
            AdjacentEdge edge = adjacentEdges[i];

            TileableMesh sectorEdge = Instantiate(sectorEdgePrefab);
            Transform transform = sectorEdge.transform;
            transform.SetParent(parentTransform, false);

            VectorLineSegment vectorLineSegment = edge.vectorLineSegment;
            transform.localPosition =
                TransformPosition(Vector2.Lerp(vectorLineSegment.p0, vectorLineSegment.p1, 0.5f));

            ChangeTileableMeshColor(edge, sectorEdge);

            Vector2 direction = TransformPosition(vectorLineSegment.p1) - TransformPosition(vectorLineSegment.p0);
            float length = direction.magnitude;
            transform.localScale = new Vector3(length / 2, 0.04f, 1);
            float angle = Mathf.Atan2(direction.y, direction.x);
            transform.localRotation = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg);

            FixedHeightUV fixedHeightUV = sectorEdge.GetComponent<FixedHeightUV>();
            fixedHeightUV.SetDefaultUvWidth(length / 0.64f);
            fixedHeightUV.SetZoomController(zoomController);
            adjacentEdgeToTileableMap[edge] = sectorEdge;
        }
    }

    /// <summary>
    /// For each system a handle is placed at its mapped position, and the star, quest mark, scanned
    /// mark, base marks and name label are made children of it, so they move together.
    /// </summary>
    private void ShowSectorSystems(Sector sector)
    {
        for (int i = 0; i < sector.GetStarSystems().Count; i++)
        {
            StarSystem starSystem = sector.GetStarSystems()[i];

            Transform handle = Instantiate(starHandlePrefab);
            handle.SetParent(parentTransform, false);
            handle.localPosition = TransformPosition(starSystem.position.x, starSystem.position.y);
            handles.Add(starSystem, handle);

            // Clamps out-of-range star types to the prefab list: with 5 prefabs, type 7 uses index
            // 4 and type -1 uses index 0.
            int starIndex = Mathf.Clamp(starSystem.starType, 0, starPrefabs.Count - 1);
            Transform star = Instantiate(starPrefabs[starIndex]);

            star.SetParent(handle, false);
            star.localPosition = Vector2.zero;
            // Each star gets a random rotation from 0 to 360 degrees, so repeated prefabs do not
            // look identical.
            star.localRotation = Quaternion.Euler(0, 0, 360 * UnityEngine.Random.value);

            starDictionary.Add(starSystem, star);
            // A mark is made for every system, but its sprite is set only for systems with a
            // quest; the others keep the prefab's sprite.
            var mark = Instantiate(markPrefab);
            if (starSystem.HasQuest())
            {
                mark.sprite = starSystem.QuestCompletedTimes > 0 ? questFinishedMark : questMark;
            }

            mark.transform.SetParent(handle, false);
            questMarks.Add(starSystem, mark);
            // Must come after handles.Add, because AddScannedMark looks the handle up.
            if (starSystem.ScanState == ScanState.Scanned)
            {
                AddScannedMark(starSystem);
            }

            // Puts the final-battle indicator on this handle when the final location's system is
            // drawn in a sector that is revealed later.
            if (gameController.Game.IsFinalLocationReachable() &&
                gameController.Game.finalLocation.system == starSystem)
            {
                ShowFinalLocationIndicator(starSystem);
            }


            var bases = starSystem.GetBases();
            for (int j = 0; j < bases.Count; j++)
            {
                var baseMark = Instantiate(markPrefab);
                var spaceBase = bases[j];
                Sprite sprite = null;
                // Base types not listed here leave the sprite null.
                switch (spaceBase.baseType)
                {
                    case BaseType.MilitaryBase:
                        sprite = militaryMark;
                        break;
                    case BaseType.ScienceBase:
                        sprite = scienceMark;
                        break;
                    case BaseType.BusinessCenter:
                        sprite = businessMark;
                        break;
                    case BaseType.PiratesBase:
                        sprite = piratesMark;
                        break;
                    case BaseType.MedicalCenter:
                        sprite = medicalMark;
                        break;
                }

                baseMark.sprite = sprite;
                baseMark.transform.SetParent(handle, false);
                // Two bases are fanned out at -30 and +30 degrees; any other count keeps the
                // prefab's rotation.
                if (bases.Count == 2)
                {
                    baseMark.transform.localRotation = Quaternion.Euler(0, 0, -30 + 60 * j);
                }
            }

            var systemName = Instantiate(systemNamePrefab);
            systemName.transform.SetParent(handle, false);
            systemName.SetContents(starSystem.name, starSystem.races);
        }
    }

    /// <summary>
    /// A single indicator object is moved onto the system's handle. It stays hidden while the
    /// system is undrawn, and ShowSectorSystems shows it once the sector is drawn.
    /// </summary>
    private void ShowFinalLocationIndicator(StarSystem starSystem)
    {
        if (!handles.ContainsKey(starSystem))
        {
            return;
        }

        var handle = handles[starSystem];

        finalBattleIndicator.SetParent(handle, false);
        finalBattleIndicator.gameObject.SetActive(true);
        separator.SetActive(true);
        finalLocationHint.SetActive(true);
    }

    /// <summary>
    /// Route strokes are placed like border edges but share strokeMatInstance, so the one animated
    /// offset moves all of them together.
    /// </summary>
    private void ShowSectorSpanningTree(Sector sector)
    {
        List<VectorLineSegment> edges = sector.GetSpanningTreeEdges();
        for (int i = 0; i < edges.Count; i++)
        {
            VectorLineSegment edge = edges[i];

            TileableMesh sectorEdge = Instantiate(strokePrefab);
            sectorEdge.GetComponent<Renderer>().sharedMaterial = strokeMatInstance;
            Transform transform = sectorEdge.transform;
            transform.SetParent(parentTransform, false);

            transform.localPosition = TransformPosition(Vector2.Lerp(edge.p0, edge.p1, 0.5f));

            Vector2 direction = TransformPosition(edge.p1) - TransformPosition(edge.p0);
            float length = direction.magnitude;
            transform.localScale = new Vector3(length / 2, 0.04f, 1);
            float angle = Mathf.Atan2(direction.y, direction.x);
            transform.localRotation = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg);
            sectorEdge.UpdateUv(new Vector2(length / 0.64f, 1));

            FixedHeightUV fixedHeightUV = sectorEdge.GetComponent<FixedHeightUV>();
            fixedHeightUV.SetDefaultUvWidth(length / 0.64f);
            fixedHeightUV.SetZoomController(zoomController);
        }
    }

    private void ChangeTileableMeshColor(AdjacentEdge edge, TileableMesh sectorEdge)
    {
        Color color;
        if (edge.sector1.IsVisible != edge.sector2.IsVisible)
        {
            color = openCloseEdgeColor;
        }
        else if (edge.sector1.IsVisible && edge.sector2.IsVisible)
        {
            color = openOpenEdgeColor;
        }
        else
        {
            color = closeCloseEdgeColor;
        }

        sectorEdge.UpdateColor(color);
    }

    /// <summary>
    /// Throws if the system has no handle, so it may be called only for drawn systems. A second
    /// call for the same system replaces the stored entry.
    /// </summary>
    private void AddScannedMark(StarSystem starSystem)
    {
        Transform handle = handles[starSystem];
        var markObject = Instantiate(scannedSystemMarkPrefab);
        markObject.SetParent(handle, false);
        scanIndicators[starSystem] = markObject.gameObject;
    }

    private static Vector2 TransformPosition(Vector2 position)
    {
        return TransformPosition(position.x, position.y);
    }

    /// <summary>
    /// Centers and scales map coordinates: (0.5, 0.5) maps to (0, 0), and (1, 0) maps to (6.25,
    /// -6.25).
    /// </summary>
    private static Vector2 TransformPosition(float x, float y)
    {
        return new Vector2((x - 0.5f) * 12.5f, (y - 0.5f) * 12.5f);
    }

    /// <summary>
    /// The hit radius is 30 density-independent pixels turned into screen pixels, for example 60
    /// pixels at 320 dpi. Only the nearest drawn star is tested, and only if the game allows its
    /// info to be shown.
    /// </summary>
    public void ShowInfo(Camera camera, Vector2 screenClickPosition)
    {

        var touchAreaDp = 30;
        var hitArea = touchAreaDp * Screen.dpi / 160;
        var worldClickPosition = camera.ScreenToWorldPoint(screenClickPosition);

        var nearestSystem = GetNearestSystem(worldClickPosition);

        if (!gameController.Game.CanShowSystemInfo(nearestSystem.Value.Key))
        {
            return;
        }
        
        var screenPosition = camera.WorldToScreenPoint(nearestSystem.Value.Value.position);

        var distance = Vector2.Distance(screenClickPosition, screenPosition);

        if (distance < hitArea)
        {
            // Docks the panel to the star's transform and places it before filling it with that
            // system's info.
            infoPanelController.Dock(nearestSystem.Value.Value);
            infoPanelController.FindBestPosition();
            infoPanelController.ShowInfo(nearestSystem.Value.Key);

            if (StarSystemInfoAppeared != null)
            {
                StarSystemInfoAppeared(nearestSystem.Value.Key);
            }
        }
    }

    /// <summary>
    /// A linear scan over all drawn stars. A strict less-than means the first star found wins a
    /// tie, and the result is null when no stars are drawn.
    /// </summary>
    private KeyValuePair<StarSystem, Transform>? GetNearestSystem(Vector2 worldClickPosition)
    {
        KeyValuePair<StarSystem, Transform>? nearest = null;
        var minDistance = float.MaxValue;
        foreach (var pair in starDictionary)
        {
            var worldPosition = pair.Value.position;
            var distance = Vector2.Distance(worldClickPosition, worldPosition);
            if (distance < minDistance)
            {
                minDistance = distance;
                nearest = pair;
            }
        }

        return nearest;
    }

    /// <summary>
    /// While the info panel is open, a tap only closes it and picks no target.
    /// </summary>
    public void OnMapClicked(Vector2 screenClickPosition)
    {
        if (infoPanelController.IsVisible)
        {
            infoPanelController.IsVisible = false;
        }
        else
        {
            SetTarget(screenClickPosition);
        }
    }

    public void SetTarget(Vector2 screenClickPosition)
    {
        var touchAreaDp = 30;
        var hitArea = touchAreaDp * Screen.dpi / 160;

        var worldClickPosition = camera.ScreenToWorldPoint(screenClickPosition);

        var nearestSystem = GetNearestSystem(worldClickPosition);

        var screenPosition = camera.WorldToScreenPoint(nearestSystem.Value.Value.position);

        var distance = Vector2.Distance(screenClickPosition, screenPosition);

        // This check runs before the hit-area test, so a tap far from every star is still filtered
        // by whatever system happens to be nearest; such a tap still drops the old target.
        if (!gameController.Game.CanSetJumpTarget(nearestSystem.Value.Key))
        {
            if (distance >= hitArea)
            {
                ClearTarget();
            }
            return;
        }

        // Clears the old target first, so a tap outside the hit area leaves no stale target behind
        // before ClearTarget runs.
        targetSystem = null;
        if (distance < hitArea)
        {
            var starSystem = nearestSystem.Value.Key;
            targetSystem = starSystem;
            if (state == State.Jump || state == State.ShowMap)
            {
                int distanceVal, fuelCosts;
                var jumpState = gameController.Game.CanJump(targetSystem, out distanceVal, out fuelCosts);

                if (state == State.Jump)
                {
                    UpdateJumpButton(jumpState, targetSystem, distanceVal, fuelCosts);
                }
                else
                {
                    // ShowMap still asks CanJump so it can show the distance, but the button
                    // always shows the Browsing text.
                    UpdateJumpButton(Game.JumpState.Browsing, targetSystem, distanceVal, fuelCosts);
                }
                
                if (JumpStateChanged != null)
                {
                    JumpStateChanged(jumpState);
                }

                // Tapping the system the player is already in clears the target, and ClearTarget's
                // hint replaces the button text set just above.
                if (jumpState != Game.JumpState.CanNotJumpSameSystem)
                {
                    targetSystemIndicator.position = nearestSystem.Value.Value.position;
                    targetSystemIndicator.gameObject.SetActive(true);
                    ShowDots(currentSystemIndicator, targetSystemIndicator);
                }
                else
                {
                    ClearTarget();
                }
            }
            else if (state == State.Teleport)
            {
                // Teleport skips CanJump and passes zero distance and cost, so any allowed system
                // becomes a ready target.
                UpdateJumpButton(Game.JumpState.Teleport, targetSystem, 0, 0);

                targetSystemIndicator.position = nearestSystem.Value.Value.position;
                targetSystemIndicator.gameObject.SetActive(true);
                ShowDots(currentSystemIndicator, targetSystemIndicator);
            }
        }
        else
        {
            ClearTarget();
        }
    }

    /// <summary>
    /// Each verdict picks a translated template and a button mode. Verdicts with no case here, such
    /// as the same-system one, leave the button unchanged.
    /// </summary>
    private void UpdateJumpButton(Game.JumpState jumpState, StarSystem starSystem, int distance, int fuelCosts)
    {
        switch (jumpState)
        {
            case Game.JumpState.CanJump:
                jumpButton.message = string.Format("spaceMapCanJump".GetTranslation(),
                    starSystem.name.GetTranslation().ToUpperInvariant(), fuelCosts);
                jumpButton.SetReadyMode();
                break;
            case Game.JumpState.CanNotJumpNotEnoughtFuel:
                jumpButton.message = string.Format("spaceMapCanNotJumpNotEnoughtFuel".GetTranslation(), fuelCosts);
                jumpButton.SetUnavailableMode();
                break;
            case Game.JumpState.CanNotJumpWeakEngine:
                jumpButton.message = string.Format("spaceMapCanNotJumpWeakEngine".GetTranslation(), distance);
                jumpButton.SetUnavailableMode();
                break;
            case Game.JumpState.Teleport:
                jumpButton.message = string.Format("spaceMapTeleport".GetTranslation(),
                    starSystem.name.GetTranslation().ToUpperInvariant());
                jumpButton.SetReadyMode();
                break;
            case Game.JumpState.Browsing:
                // Besides the system name, Browsing shows the distance and a plural form of the
                // parsec unit that fits that number.
                jumpButton.message = string.Format("spaceMapBrowsing".GetTranslation(), starSystem.name.GetTranslation().ToUpperInvariant(), distance, "parsec".GetPlural(distance));
                jumpButton.SetInactiveMode();
                break;
        }
    }

    /// <summary>
    /// Removes the route and indicator, then shows the hint for the current mode and leaves the
    /// button inactive.
    /// </summary>
    private void ClearTarget()
    {
        targetSystem = null;
        HideDots();
        targetSystemIndicator.gameObject.SetActive(false);
        if (state == State.Jump || state == State.ShowMap)
        {
            jumpButton.message = "spaceMapHint".GetTranslation();
        }
        else if (state == State.Teleport)
        {
            jumpButton.message = "spaceMapTeleportHint".GetTranslation();
        }

        jumpButton.SetInactiveMode();
    }

    /// <summary>
    /// Dots split the route into floor(distance / distancePerDot) equal parts, leaving out both
    /// ends. At distance 1.0 and spacing 0.2 that gives 5 parts, with dots at 0.2, 0.4, 0.6 and 0.8
    /// of the way.
    /// </summary>
    private void ShowDots(Transform start, Transform end)
    {
        HideDots();

        var distance = Vector2.Distance(start.position, end.position);
        var count = Mathf.Floor(distance / distancePerDot);
        for (var i = 1; i < count; i++)
        {
            var target = Vector2.Lerp(start.position, end.position, i / count);
            InstantiateDot(target);
        }
    }

    private void InstantiateDot(Vector2 position)
    {
        var dot = Instantiate(dotPrefab);
        dot.SetParent(parentTransform, false);
        dot.localPosition = position;
        // The dot is handed the zoom controller, through its FixedZoom component, to track camera
        // zoom.
        dot.GetComponent<FixedZoom>().cameraControl = zoomController;
        if(state==State.Teleport)
        {
            dot.GetComponent<SpriteRenderer>().color=new Color(0.58f,0.635f,1,1);
        }
        dots.Add(dot.gameObject);
    }

    private void HideDots()
    {
        for (int i = 0; i < dots.Count; i++)
        {
            var dot = dots[i];
            Destroy(dot);
        }

        dots.Clear();
    }

    /// <summary>
    /// Asks CanJump again at confirm time, since fuel or range may have changed after the target
    /// was picked. Teleport mode needs only a target. Otherwise the error sound plays.
    /// </summary>
    public void ConfirmJump()
    {
        if (targetSystem != null)
        {
            int fuelCosts;
            int distance;
            if (gameController.Game.CanJump(targetSystem, out distance, out fuelCosts)
                       == Game.JumpState.CanJump || state == State.Teleport)
            {
                // The target is copied because the game's jump can clear targetSystem before the
                // animation callback runs.
                jumpTargetSystem = targetSystem;
                jumpButton.SetInactiveMode();
                jumpAnimatorController.AnimationIsRunning += OnAnimationRunning;
                jumpAnimatorController.StartAnimation(state == State.Teleport);
                return;
            }
        }

        Singleton<SoundManager>.Instance.PlayOneShot(errorJumpAudioClip);
    }

    private StarSystem jumpTargetSystem;
    private Material strokeMatInstance;

    /// <summary>
    /// Unsubscribes first, so each confirmed jump runs exactly one game action. The mode is read at
    /// callback time, and in ShowMap the callback does nothing.
    /// </summary>
    private void OnAnimationRunning()
    {
        jumpAnimatorController.AnimationIsRunning -= OnAnimationRunning;
        if (state == State.Jump)
        {
            gameController.Game.Jump(jumpTargetSystem);
            ClearTarget();
        }
        else if (state == State.Teleport)
        {
            gameController.Game.Teleport(jumpTargetSystem);
            ClearTarget();
        }
    }
}
