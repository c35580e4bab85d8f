/*
 * Builds a random galaxy inside the unit square. Sector sites are sampled, then resampled again
 * and again to lower an edge-length irregularity score of their Voronoi diagram, and the best
 * diagram becomes Sector objects that each get three to five star systems sized to the cell's
 * estimated area. Generate runs every step in a fixed order because later steps read what earlier
 * ones stored: stars need sector names and races, bases and quests need the starting and tutorial
 * systems, and messengers need the finished sectors. Index i in the site list, the Voronoi site
 * list and the sector list always refers to the same sector. One System.Random instance feeds
 * every random choice, and the name lists passed to the constructor are shuffled and consumed
 * during generation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delaunay;
using Delaunay.Geo;
using Lean;
using QuestPlayer;
using UnityEngine;

public class GalaxyGenerator
{
    /// <summary>
    /// Fifteen sectors with at least three stars give 45. CalculateStarsPerSector then adds one
    /// star in each of SectorsCount rounds, which reaches exactly StarsCount, 60, with the current
    /// values.
    /// </summary>
    public const int SectorsCount = 15;
	public const int StarsCount = 60;
	/// <summary>
	/// Number of random candidates Sample tries for each point. GetStellarClass also uses it as the
	/// range for a random spectral digit.
	/// </summary>
	private const int CandidatesNum = 10;
	private const int StarSystemTypeCount = 8;
	/// <summary>
	/// GenerateVoronoi stops once its counter passes this value, so 101 diagrams are scored: the
	/// first one plus 100 resampled ones.
	/// </summary>
	private const int GalaxyRecreationTimes = 100;
	private const int MaxStarsPerSector = 5;
	private const int MinStarsPerSector = 3;
    /// <summary>
    /// Chance, at each placement step in AddBasesToSectors, of putting two bases into one system.
    /// </summary>
    private const float TwoBasesInSameSystemProbability = 0.2f;
	
	private readonly System.Random random;
	/// <summary>
	/// The arguments are top, bottom, left and right, so this is the unit square with y growing
	/// upward. Sites, stars and the middle point (0.5, 0.5) used by GetInitialSystem all lie in it.
	/// </summary>
	private readonly Bounds generationBounds = new Bounds(1, 0, 0, 1);
	private readonly List<string> questNames;

    public Galaxy generatedGalaxy;
	public List<MessengerData> messengers;

    /// <summary>
    /// Set by GetInitialSystem. AddBasesToSectors, AddQuestToSystems and the messenger step all
    /// read it.
    /// </summary>
    public StarSystem initialSystem;
	public StarSystem tutorialQuestSystem;

	private int initialEnginePower;
	private Dictionary<string, Race> racesByQuest;
	private Dictionary<Race, List<string>> planetNamesByRace;
	private List<string> solarSystemPlanets;
	
	/// <summary>
	/// The values are localization key prefixes. GenerateSpaceBase reads "&lt;prefix&gt;Count" for
	/// how many names exist and "&lt;prefix&gt;&lt;n&gt;" for the n-th name.
	/// </summary>
	private readonly Dictionary<BaseType, string> baseTypeNames = new Dictionary<BaseType, string>
	{
		{BaseType.BusinessCenter, "BusinessCenter"},
		{BaseType.MedicalCenter, "MedicalCenter"},
		{BaseType.MilitaryBase, "MilitaryBase"},
		{BaseType.PiratesBase, "PirateBase"},
		{BaseType.ScienceBase, "ScienceBase"}
	};

	/// <summary>
	/// Keeps references to the caller's collections. questNames is shuffled and each planet name
	/// list loses every name handed out, so callers see those lists change.
	/// </summary>
	public GalaxyGenerator(List<string> questNames, Dictionary<string,
		Race> racesByQuest, Dictionary<Race, List<string>> planetNamesByRace,
		List<string> solarSystemPlanets, int initialEnginePower)
	{
		random = new System.Random();

		this.questNames = questNames;
        this.racesByQuest = racesByQuest;
        this.planetNamesByRace = planetNamesByRace;
        this.solarSystemPlanets = solarSystemPlanets;
		this.initialEnginePower = initialEnginePower;
    }

	/// <summary>
	/// Fills generatedGalaxy, messengers, initialSystem and tutorialQuestSystem; read those fields
	/// only after this returns.
	/// </summary>
	public void Generate()
    {
        List<Vector2> candidates;
        Voronoi voronoiBest;
        GenerateVoronoi(out candidates, out voronoiBest);
        Debug.LogWarning("GalaxyGenerator: GenerateVoronoi finished");

        // The sites get their own list so that sector i, sites[i] and the Voronoi site for sector
        // i line up for every later lookup by index.
        var sites = new List<Vector2>(SectorsCount);
        sites.AddRange(candidates);
        var savedSectors = CreateSectorObjects(voronoiBest, sites);

		// Star counts depend only on cell geometry, so they can be fixed before sector names and
		// races are assigned.
		var starsPerSector = CalculateStarsPerSector(savedSectors, sites);

		List<SectorSpec> selectedSectors;
		List<SystemSpecs> availableSystems;
		SelectSectorsAndAvailableSystems(out selectedSectors, out availableSystems);
		// Shuffling the specs puts a random sector name and race on each Voronoi cell. Shuffling
		// the spare systems changes which ones GetAvailableSystemSpecs pops from the end of the
		// list.
		selectedSectors.Shuffle();
		availableSystems.Shuffle();

		// Both lists hold SectorsCount entries, ten mandatory plus five additional, so each cell
		// gets exactly one spec.
		for(int i = 0; i < savedSectors.Count; i++)
		{
			var sector = savedSectors[i];
			sector.name = selectedSectors[i].name;
			sector.race = selectedSectors[i].race;
		}

        // Runs after naming because star placement looks up predefined systems by sector name and
        // picks races from sector.race.
        GenerateStars(savedSectors, sites, starsPerSector, availableSystems);
        Debug.LogWarning("GalaxyGenerator: GenerateStars finished");

        var adjacentEdges = GetAdjacentEdges(voronoiBest, sites, savedSectors);
        Debug.LogWarning("GalaxyGenerator: GetAdjacentEdges finished");

        generatedGalaxy = new Galaxy(savedSectors, adjacentEdges);
        // Must come before base and quest placement: AddBasesToSectors treats initialSystem
        // specially, and AddQuestToSystems keeps it and tutorialQuestSystem out of the quest pool.
        GetInitialSystem(generatedGalaxy);
		Debug.LogWarning("GalaxyGenerator: GetInitialSystem finished");
        
        var basesBySectors = GenerateBasesForSectors(savedSectors);
        AddBasesToSectors(savedSectors, basesBySectors);
        Debug.LogWarning("GalaxyGenerator: AddBasesToSectors finished");

		AddQuestToSystems(savedSectors);
	    Debug.LogWarning("GalaxyGenerator: AddQuestToSystems finished");

	    var hintGenerator = new HintGenerator();
	    messengers = hintGenerator.AddMessengers(savedSectors, initialSystem);
	    Debug.LogWarning("GalaxyGenerator: AddMessengers finished");
	}

	/// <summary>
	/// All ten of these are used in every galaxy, each with a fixed race.
	/// </summary>
	private static readonly SectorSpec[] MandatorySectors =
	{
		new SectorSpec(SectorName.Gurt, Race.Maloq),
		new SectorSpec(SectorName.Hisha, Race.Peleng),
		new SectorSpec(SectorName.Karagon, Race.Human),
		new SectorSpec(SectorName.Zondur, Race.Faeyan),
		new SectorSpec(SectorName.Atlanta, Race.Gaalian),
		new SectorSpec(SectorName.Taolis, Race.Peleng),
		new SectorSpec(SectorName.Kio, Race.Maloq),
		new SectorSpec(SectorName.Onika, Race.Human),
		new SectorSpec(SectorName.Hoot, Race.Faeyan),
		new SectorSpec(SectorName.Faavi, Race.Gaalian),
	};

	/// <summary>
	/// Only five of these eight are drawn per galaxy. Their systems get races chosen per system in
	/// GenerateStars.
	/// </summary>
	private static readonly SectorSpec[] AdditionalSectors =
	{
		new SectorSpec(SectorName.Mergaz, Race.Random),
		new SectorSpec(SectorName.Ila, Race.Random),
		new SectorSpec(SectorName.Peretz, Race.Random),
		new SectorSpec(SectorName.Elta, Race.Random),
		new SectorSpec(SectorName.Valgir, Race.Random),
		new SectorSpec(SectorName.Tamuto, Race.Random),
		new SectorSpec(SectorName.Narobi, Race.Random),
		new SectorSpec(SectorName.Denver, Race.Random),
	};

	private struct SectorSpec
	{
		public SectorName name;
		public Race race;

		public SectorSpec(SectorName name, Race race)
		{
			this.name = name;
			this.race = race;
		}
	}

	/// <summary>
	/// One predefined star system: its name, a stellar class (or SpectralType.Random, which means a
	/// class is rolled later), its sector, and whether it is a capital. A capital gets only its
	/// sector's race.
	/// </summary>
	private struct SystemSpecs
	{
		public string name;
		public StellarClass stellarClass;
		public SectorName sectorName;
		public bool isCapital;

		public SystemSpecs(string name, SpectralType spectralType, float digit, SectorName sectorName, bool isCapital = false)
		{
			this.name = name;
			stellarClass = new StellarClass(spectralType, digit);
			this.sectorName = sectorName;
			this.isCapital = isCapital;
		}
	}

	/// <summary>
	/// Order matters: the n-th entry with a given sector name becomes that sector's n-th star, so
	/// Karagon's first three stars are Betelgeuse, Sol and Cephron. Entries whose sector is
	/// SectorName.Random, SectorName.Regget or one of the three additional sectors left out of a
	/// galaxy never match a sector. Those entries form the shared pool of spare systems instead.
	/// </summary>
	private static readonly SystemSpecs[] PredefinedStarTypes =
	{
		new SystemSpecs("Avior", SpectralType.K, 3, SectorName.Valgir),
		new SystemSpecs("Alioth", SpectralType.A, 0, SectorName.Hoot),
		new SystemSpecs("Alphekka", SpectralType.A, 0, SectorName.Onika),
		new SystemSpecs("Aldiba", SpectralType.K, 2, SectorName.Ila),
		new SystemSpecs("Altair", SpectralType.A, 7, SectorName.Hisha),
		new SystemSpecs("Alphard", SpectralType.K, 3, SectorName.Hoot),
		new SystemSpecs("Antares", SpectralType.M, 1.5f, SectorName.Tamuto),
		new SystemSpecs("Arcturus", SpectralType.K, 1, SectorName.Mergaz),
		new SystemSpecs("Atria", SpectralType.K, 2, SectorName.Narobi),
		new SystemSpecs("Bellatrix", SpectralType.B, 2, SectorName.Zondur),
		new SystemSpecs("Betelgeuse", SpectralType.M, 2, SectorName.Karagon),
		new SystemSpecs("Deneb", SpectralType.A, 2, SectorName.Narobi),
		new SystemSpecs("Denebola", SpectralType.A, 3, SectorName.Denver),

		new SystemSpecs("Diadem", SpectralType.F, 5, SectorName.Random),
		new SystemSpecs("Zavia", SpectralType.F, 8, SectorName.Random),

		new SystemSpecs("Itsar", SpectralType.K, 0, SectorName.Taolis),
		new SystemSpecs("Canopus", SpectralType.F, 0, SectorName.Elta),
		new SystemSpecs("Capella", SpectralType.G, 8, SectorName.Valgir),
		new SystemSpecs("Castor", SpectralType.A, 1, SectorName.Peretz),
		new SystemSpecs("Marcab", SpectralType.B, 9, SectorName.Elta),
		new SystemSpecs("Megrez", SpectralType.A, 3, SectorName.Denver),
		new SystemSpecs("Menkar", SpectralType.M, 1.5f, SectorName.Tamuto),
		new SystemSpecs("Mufrid", SpectralType.M, 7, SectorName.Kio),
		new SystemSpecs("Nakkar", SpectralType.G, 8, SectorName.Taolis),
		new SystemSpecs("Pollux", SpectralType.K, 0, SectorName.Gurt),
		new SystemSpecs("Procyon", SpectralType.F, 5, SectorName.Gurt),
		new SystemSpecs("Rastaban", SpectralType.G, 2, SectorName.Mergaz),
		new SystemSpecs("Regulus", SpectralType.B, 7, SectorName.Random),
		new SystemSpecs("Rigel", SpectralType.B, 8, SectorName.Random),
		new SystemSpecs("Sol", SpectralType.G, 2, SectorName.Karagon, true),
		new SystemSpecs("Turais", SpectralType.A, 8, SectorName.Atlanta),
		new SystemSpecs("Fomalhaut", SpectralType.A, 3, SectorName.Onika),
		new SystemSpecs("Hamal", SpectralType.K, 2, SectorName.Mergaz),
		new SystemSpecs("Heze", SpectralType.A, 3, SectorName.Faavi),
		new SystemSpecs("Scheat", SpectralType.M, 2, SectorName.Atlanta),
		new SystemSpecs("Schedar", SpectralType.K, 0, SectorName.Peretz),

		new SystemSpecs("Akharra", SpectralType.Random, 0, SectorName.Ila),
		new SystemSpecs("Al Dagor", SpectralType.Random, 0, SectorName.Denver),
		new SystemSpecs("Arcabe", SpectralType.Random, 0, SectorName.Elta),
		new SystemSpecs("Arrakis", SpectralType.Random, 0, SectorName.Tamuto),
		new SystemSpecs("Arts", SpectralType.Random, 0, SectorName.Hisha),
		new SystemSpecs("Atlas", SpectralType.Random, 0, SectorName.Zondur, true),
		new SystemSpecs("Bakhar", SpectralType.Random, 0, SectorName.Zondur),
		new SystemSpecs("Veles", SpectralType.Random, 0, SectorName.Hoot),
		new SystemSpecs("Vinnatrix", SpectralType.Random, 0, SectorName.Onika),
		new SystemSpecs("Hever", SpectralType.Random, 0, SectorName.Taolis),
		new SystemSpecs("Gralgar", SpectralType.Random, 0, SectorName.Kio),
		new SystemSpecs("Diatar", SpectralType.Random, 0, SectorName.Ila),
		new SystemSpecs("Cephron", SpectralType.Random, 0, SectorName.Karagon),
		new SystemSpecs("Kraa", SpectralType.Random, 0, SectorName.Atlanta, true),
		new SystemSpecs("Minnaver", SpectralType.Random, 0, SectorName.Faavi),
		new SystemSpecs("Murratz", SpectralType.Random, 0, SectorName.Random),
		new SystemSpecs("Oseum", SpectralType.Random, 0, SectorName.Random),
		new SystemSpecs("Orion", SpectralType.Random, 0, SectorName.Kio),
		new SystemSpecs("Pkhedoc", SpectralType.Random, 0, SectorName.Hisha, true),
		new SystemSpecs("Rex", SpectralType.Random, 0, SectorName.Regget),
		new SystemSpecs("Saphrona", SpectralType.Random, 0, SectorName.Narobi),
		new SystemSpecs("Sezerke", SpectralType.Random, 0, SectorName.Regget),
		new SystemSpecs("Sezmen", SpectralType.Random, 0, SectorName.Regget),
		new SystemSpecs("Celiostre", SpectralType.Random, 0, SectorName.Random),
		new SystemSpecs("Tallot", SpectralType.Random, 0, SectorName.Faavi),
		new SystemSpecs("Taron", SpectralType.Random, 0, SectorName.Gurt, true),
		new SystemSpecs("Ukphal", SpectralType.Random, 0, SectorName.Regget),
		new SystemSpecs("Felgeste", SpectralType.Random, 0, SectorName.Regget),
		new SystemSpecs("Hemni", SpectralType.Random, 0, SectorName.Valgir),
		new SystemSpecs("Tzufai", SpectralType.Random, 0, SectorName.Random),
		new SystemSpecs("Shomma", SpectralType.Random, 0, SectorName.Random),
		new SystemSpecs("Euron", SpectralType.Random, 0, SectorName.Random),
		new SystemSpecs("Elga", SpectralType.Random, 0, SectorName.Peretz),
		new SystemSpecs("Yufalli", SpectralType.Random, 0, SectorName.Random),
	};

	/// <summary>
	/// Gives up to 30 quests to distinct systems and gives every system planet names. The starting
	/// and tutorial systems are kept out of the quest pool, and the tutorial system is first named
	/// from its first race.
	/// </summary>
	private void AddQuestToSystems(List<Sector> sectors)
	{
		var allSystems = new List<StarSystem>();
		foreach (var sector in sectors)
		{
			allSystems.AddRange(sector.starSystems);
		}

		allSystems.Remove(initialSystem);
		allSystems.Remove(tutorialQuestSystem);
	    tutorialQuestSystem.PlanetTextConsts = GeneratePlanetNames(tutorialQuestSystem, tutorialQuestSystem.races[0]);
        allSystems.Shuffle();

		// The cap is the smallest of 30, the number of quest names and the number of candidate
		// systems, so neither list is indexed past its end.
		var questsCount = Mathf.Min(30, Mathf.Min(questNames.Count, allSystems.Count));
        questNames.Shuffle();

	    // Each quest goes to the first system, in shuffled order, that has a race inside the
	    // quest's race mask. A quest with no such system leaves bestSystem null; Remove(null) then
	    // finds nothing and the quest is skipped.
	    for (int i = 0; i < questsCount; i++)
	    {
	        var questName = questNames[i];
	        var questRaces = racesByQuest[questName];
	        StarSystem bestSystem = null;
            foreach (var system in allSystems)
            {
                // The test holds when every bit of the system's race is set in the quest mask, so
                // a Human system matches any quest whose mask includes Human.
                var isAny = system.races.Any(race => (questRaces & race) == race);
                if (isAny)
                {
                    system.QuestName = questName;
                    system.PlanetTextConsts = GeneratePlanetNames(system, questRaces);

                    var raceWhichContainsQuest = system.races.Count == 1
                        ? system.races[0].ToString()
                        : system.races[0] + ", " + system.races[1];
                    Debug.LogWarning("Quest " + questName + "(" + questRaces + ") goes to " + system.name + "(" + raceWhichContainsQuest + ")");
                    bestSystem = system;
                    break;
                }
            }
            // Removing the chosen system keeps two quests off the same system.
            allSystems.Remove(bestSystem);
	    }

        // What remains here is every system without a quest, plus the starting and tutorial
        // systems. Each gets names from a mask OR-ed from all its races, so the lookup in
        // GeneratePlanetNames matches the system's first race. The tutorial system's earlier names
        // are replaced.
        allSystems.Add(initialSystem);
        allSystems.Add(tutorialQuestSystem);
        foreach (var system in allSystems)
	    {
            var raceForNames = Race.Random;
            foreach (var race in system.races)
            {
                raceForNames = raceForNames | race;
            }
            system.PlanetTextConsts = GeneratePlanetNames(system, raceForNames);
        }
    }

	/// <summary>
	/// Sol always draws from the solar planet list. Any other system uses the name list of its
	/// first race that falls inside questRaces.
	/// </summary>
	private PlanetTextConsts GeneratePlanetNames(StarSystem starSystem, Race questRaces)
    {
        PlanetTextConsts planetTextConsts;
        if (starSystem.name == "Sol")
        {
            var planets = solarSystemPlanets;
            planetTextConsts = GeneratePlanetNames(planets);
        }
        else
        {
            var raceWhichContainsQuest = starSystem.races.Find(race => (questRaces & race) == race);
            var planets = planetNamesByRace[raceWhichContainsQuest];
            planetTextConsts = GeneratePlanetNames(planets);
        }

        return planetTextConsts;
    }

	/// <summary>
	/// Picks two entries and removes each from the shared list right after picking it. So
	/// fromPlanet and toPlanet differ unless the list holds duplicates, and no later system reuses
	/// either name.
	/// </summary>
	private static PlanetTextConsts GeneratePlanetNames(List<string> planets)
    {
        var planetTextConsts = new PlanetTextConsts();
        var fromPlanet = planets.PickRandomItem();
        planets.Remove(fromPlanet);
        planetTextConsts.fromPlanet = fromPlanet;
        var toPlanet = planets.PickRandomItem();
        planets.Remove(toPlanet);
        planetTextConsts.toPlanet = toPlanet;

        return planetTextConsts;
    }

	/// <summary>
	/// Turns each Voronoi edge into an AdjacentEdge that names the sectors whose boundary contains
	/// the edge. The per-site boundaries are fetched once up front, so each edge only needs
	/// Contains checks. The scan for an edge stops as soon as it is valid; an edge that never
	/// becomes valid is logged and left out of the result.
	/// </summary>
	private List<AdjacentEdge> GetAdjacentEdges(Voronoi voronoiBest, List<Vector2> sites, List<Sector> savedSectors)
	{
		var voronoiSectorBoundaries = new List<LineSegment>[SectorsCount];
		for (int i = 0; i < SectorsCount; i++)
		{
			voronoiSectorBoundaries[i] = voronoiBest.VoronoiBoundaryForSite(sites[i]);
		}

		var adjacentEdges = new List<AdjacentEdge>();
		var edges = voronoiBest.VoronoiDiagram();
		foreach (var edge in edges)
		{
			var adjacentEdge = new AdjacentEdge(new VectorLineSegment(edge.p0.Value, edge.p1.Value));
			for (int i = 0; i < SectorsCount; i++)
			{
				var sectorEdges = voronoiSectorBoundaries[i];
				var isInSectorBoundary = sectorEdges.Contains(edge);
				if (!isInSectorBoundary)
				{
					continue;
				}

				adjacentEdge.AddSector(savedSectors[i]);

				if (adjacentEdge.IsValid())
				{
					break;
				}
			}

			if (adjacentEdge.IsValid())
			{
				adjacentEdges.Add(adjacentEdge);
			}
			else
			{
				Debug.LogErrorFormat("Edge is not adjacent: {0}", adjacentEdge);
			}
		}

		return adjacentEdges;
	}

    /// <summary>
    /// Keeps the first min(10, 15) = 10 mandatory sectors, then takes 15 − 10 = 5 from the front of
    /// the shuffled additional array.
    /// </summary>
    private void SelectSectorsAndAvailableSystems(out List<SectorSpec> selectedSectors, out List<SystemSpecs> availableSystems)
	{
		selectedSectors = new List<SectorSpec>();

		for (int i = 0; i < Math.Min(MandatorySectors.Length, SectorsCount); ++i)
		{
			selectedSectors.Add(MandatorySectors[i]);
		}

		AdditionalSectors.Shuffle();

		for (var i = 0; i < SectorsCount - MandatorySectors.Length; ++i)
		{
			var sector = AdditionalSectors[i];
			selectedSectors.Add(sector);
		}
		
		// A predefined system counts as spare when no selected sector carries its sector name. For
		// example, if Mergaz is not drawn, Arcturus, Rastaban and Hamal join the pool.
		availableSystems = new List<SystemSpecs>();
		foreach (var specs in PredefinedStarTypes)
		{
			var unselected = true;
			for (int i = 0; i < selectedSectors.Count; ++i)
			{
				if (selectedSectors[i].name != specs.sectorName)
				{
					continue;
				}

				unselected = false;
				break;
			}

			if (unselected)
			{
				availableSystems.Add(specs);
			}
		}
	}

	/// <summary>
	/// Walks each sector's systems from the front, giving each one or two bases taken from the end
	/// of that sector's base list. The starting system is moved to the front of its sector, so it
	/// receives the first base; since pairs are disabled for it, it never gets more than one.
	/// Worked case: bases [ScienceBase, PiratesBase, BusinessCenter] with a pair roll. The last two
	/// are BusinessCenter and PiratesBase, so the pair is refused and system 0 gets BusinessCenter
	/// alone. A second pair roll then puts PiratesBase and ScienceBase together in system 1.
	/// </summary>
	private void AddBasesToSectors(List<Sector> savedSectors, Dictionary<int,
		List<BaseType>> basesBySectors)
	{
		// Shared by every sector in this call, so no base name repeats anywhere in the galaxy.
		var nameRepeatProtector = new HashSet<string>();
		for (int i = 0; i < savedSectors.Count; i++)
		{
            var sector = savedSectors[i];
			var starSystems = sector.GetStarSystems();
            if (initialSystem.sector == sector)
            {
                starSystems.Remove(initialSystem);
                starSystems.Insert(0, initialSystem);
            }

			int baseIndex = 0;
		    var bases = basesBySectors[i];
            var baseCount = bases.Count;
			while (baseCount > 0)
			{
				// A pair is never placed when only one base is left or when the current system is
				// the starting system.
				bool addTwoBasesToSystem = random.Range(0.0f, 1.0f) <= TwoBasesInSameSystemProbability;
				if (baseCount == 1 || starSystems[baseIndex] == initialSystem)
				{
					addTwoBasesToSystem = false;
				}

				// A pair is refused when one of the last two bases is a pirate base and either the
				// last is a business center or the second-to-last is a military base or business center.
				if (addTwoBasesToSystem)
				{
				    bool containsBaseUnpairableWithPirates = bases[baseCount - 1] == BaseType.BusinessCenter ||
				                                   (baseCount > 1 &&
				                                    (bases[baseCount - 2] == BaseType.MilitaryBase ||
				                                     bases[baseCount - 2] == BaseType.BusinessCenter));
				    bool containsPirateBase = bases[baseCount - 1] == BaseType.PiratesBase ||
				                              (baseCount > 1 &&
				                               bases[baseCount - 2] == BaseType.PiratesBase);
                    if (containsPirateBase && containsBaseUnpairableWithPirates)
                    {
                        addTwoBasesToSystem = false;
                        // With exactly two bases left and the pair refused, the last base moves to
                        // the first earlier system that has fewer than two bases and is not the
                        // starting system. baseCount then drops to one, so the current system
                        // takes the remaining base alone. If no earlier system qualifies, both
                        // bases are placed singly over this step and the next.
                        if (baseCount == 2)
                        {
                            for (var j = 0; j < baseIndex; j++)
                            {
                                if (starSystems[j].BaseCount >= 2 || starSystems[j] == initialSystem)
                                {
                                    continue;
                                }
                                starSystems[j].AddBase(GenerateSpaceBase(bases[baseCount - 1], nameRepeatProtector));
                                baseCount--;
                                break;
                            }
                        }
                    }
				}

				if (addTwoBasesToSystem)
				{
                    starSystems[baseIndex].AddBase(GenerateSpaceBase(bases[baseCount - 1], nameRepeatProtector));
                    starSystems[baseIndex].AddBase(GenerateSpaceBase(bases[baseCount - 2], nameRepeatProtector));
					baseCount -= 2;
				}
				else
				{
                    starSystems[baseIndex].AddBase(GenerateSpaceBase(bases[baseCount - 1], nameRepeatProtector));
					baseCount--;
				}

				baseIndex++;
			}
		}
	}

    /// <summary>
    /// Reads the number of available names for the base type from the localization table; the entry
    /// must parse as an integer or int.Parse throws. It then draws random numbers until one gives
    /// an unused key. The loop ends only on an unused key, so each type needs at least as many
    /// names as bases of that type, twelve with the current constants.
    /// </summary>
    private SpaceBase GenerateSpaceBase(BaseType baseType, HashSet<string> usedNames)
    {
        var baseTypeName = baseTypeNames[baseType];
        var countRecordName = baseTypeName + "Count";
		int limitForRandom = int.Parse(LeanLocalization.GetTranslationText(countRecordName).Trim());
        string spaceBaseName = null;
        while (spaceBaseName == null)
        {
	        int randomBaseNumber = random.Range(1, limitForRandom + 1);
            var countableBaseNameKey = baseTypeName + randomBaseNumber;
            if (usedNames.Add(countableBaseNameKey))
            {
                spaceBaseName = LeanLocalization.GetTranslationText(countableBaseNameKey);
            }
        }
        return new SpaceBase(baseType, spaceBaseName);
    }

	/// <summary>
	/// Splits StarsCount bases evenly over the five types, giving the first types one extra each
	/// for any remainder. With 60 and 5, every type gets 12 and the remainder loop does not run.
	/// </summary>
	private Dictionary<int, List<BaseType>> GenerateBasesForSectors(List<Sector> sectors)
	{
		// args distribution
		var totalStarsCount = StarsCount;
		var baseTypes = new[]
		{
			BaseType.ScienceBase,
			BaseType.MedicalCenter,
			BaseType.MilitaryBase,
			BaseType.BusinessCenter,
			BaseType.PiratesBase
		};

		var remainingStarCount = totalStarsCount % baseTypes.Length;
		int equalBaseTypeCount = totalStarsCount / baseTypes.Length;
		var typeCounts = new Dictionary<BaseType, int>();
		foreach(var baseType in baseTypes)
		{
			typeCounts[baseType] = equalBaseTypeCount;
		}
		for(int i = 0; i < remainingStarCount; i++)
		{
			typeCounts[baseTypes[i]] = equalBaseTypeCount + 1;
		}

		// distribute bases among sectors
		var basesBySectors = new Dictionary<int, List<BaseType>>();
		for (int i = 0; i < SectorsCount; i++)
		{
			basesBySectors[i] = new List<BaseType>();
		}
		
		// Each base goes greedily to the sector with the most free systems (systems minus bases
		// already assigned), skipping sectors that already hold that type; the strict comparison
		// keeps the lowest index on ties. Example: with sector A at five systems and B at three,
		// the first ScienceBase goes to A and the second skips A for B. No sector gets two bases
		// of one type, and the totals match: 60 bases for 60 systems.
		foreach(var kvPair in typeCounts)
		{
			var baseType = kvPair.Key;
			var baseCount = kvPair.Value;
			for(int baseIndex = 0; baseIndex < baseCount; baseIndex++)
			{
				var maxSectorIndex = -1;
				var maxSectorFreeSpace = 0;
				for(int sectorIndex = 0; sectorIndex < SectorsCount; sectorIndex++)
				{
					var maxBasesNumberInSector = sectors[sectorIndex].GetStarSystems().Count;
					var currentContainedBases = basesBySectors[sectorIndex].Count;
					var currentFreeSpace = maxBasesNumberInSector - currentContainedBases;
					if(currentFreeSpace > maxSectorFreeSpace && !basesBySectors[sectorIndex].Contains(baseType))
					{
						maxSectorIndex = sectorIndex;
						maxSectorFreeSpace = currentFreeSpace;
					}
				}
				basesBySectors[maxSectorIndex].Add(baseType);
			}
		}

		Debug.LogWarning("Finished distibution of bases");

		return basesBySectors;
	}

	/// <summary>
	/// Maps each listed spectral class to one of the eight star type indices; L and T share an
	/// index.
	/// </summary>
	private int SpectralClassToStarType(SpectralType spectralType)
	{
		int starType = -1;
		switch (spectralType)
		{
			case SpectralType.O: { starType = 1; }break;
			case SpectralType.B: { starType = 5; }break;
			case SpectralType.A: { starType = 0; }break;
			case SpectralType.F: { starType = 3; }break;
			case SpectralType.G: { starType = 7; }break;
			case SpectralType.K: { starType = 2; }break;
			case SpectralType.M: { starType = 6; }break;
			case SpectralType.L: { starType = 4; }break;
			case SpectralType.T: { starType = 4; }break;
		}

		// Unlisted classes, including SpectralType.Random, leave starType at -1 and are replaced here by
		// a random index.
		if(starType < 0 || starType >= StarSystemTypeCount)
		{
			starType = random.Range(0, StarSystemTypeCount);
		}

		return starType;
	}
	
	/// <summary>
	/// For each sector, bounds the cell, samples points until it has accepted as many as the sector
	/// needs, and creates a star system at each. pointSet is shared across sectors, so new stars
	/// are also pushed away from stars of earlier sectors. Stellar classes seen only once are
	/// tracked so that random-class systems in later sectors repeat them, pairing classes across
	/// sectors.
	/// </summary>
	private void GenerateStars(List<Sector> savedSectors, List<Vector2> sites, int[] sectorsStars, List<SystemSpecs> availableSystems)
	{
		var corners = new[]
		{
			new Vector2(generationBounds.left, generationBounds.bottom),
			new Vector2(generationBounds.left, generationBounds.top),
			new Vector2(generationBounds.right, generationBounds.top),
			new Vector2(generationBounds.right, generationBounds.bottom)
		};
		// Each rectangle corner belongs to the cell of its nearest site, so GetBounds can stretch
		// that cell's box to include the corner.
		var cornerToSector = FindCornerSector(corners, sites);

		var pointSet = new List<Vector2>(StarsCount);
		var stellarClassesNeedPair = new HashSet<StellarClass>();
		var spectralTypes = Enum.GetValues(typeof(SpectralType));
		var randomStellarClassesInSector = new HashSet<StellarClass>();
		var races = new[]
		{
			Race.Faeyan, Race.Gaalian, Race.Human, Race.Maloq, Race.Peleng
		};

		for (int i = 0; i < savedSectors.Count; i++)
		{
			var sector = savedSectors[i];
			var sectorEdges = sector.GetEdges();
			var initialBounds = GetBounds(sites, i, sectorEdges, cornerToSector, corners);
			// Both checks stop generation with an exception rather than sample from an inverted
			// box.
			if(initialBounds.bottom > initialBounds.top || initialBounds.left > initialBounds.right)
			{
				throw new InvalidOperationException("InitialBounds are invalid: " + initialBounds);
			}

			var shrinkedBounds = UpdateBounds(initialBounds);
			if(shrinkedBounds.bottom > shrinkedBounds.top || shrinkedBounds.left > shrinkedBounds.right)
			{
				throw new InvalidOperationException("Bounds are invalid: " + shrinkedBounds);
			}

			randomStellarClassesInSector.Clear();

			int totalSectorStars = sectorsStars[i];
			// j advances only when a point is accepted; a rejected sample simply draws again.
			for (int j = 0; j < totalSectorStars;)
			{
				var point = Sample(pointSet, shrinkedBounds, CandidatesNum, true);
				var insideSector = true;
				for (int s = 0; s < sectorEdges.Count; s++)
				{
					var edge = sectorEdges[s];
					Vector2 a = edge.p0, b = edge.p1;
					var site = sites[i];
					// Both values are cross products against the edge line. Matching signs mean
					// the point lies on the site's side, and since both share the edge length,
					// their ratio equals the ratio of distances to the line. A point is rejected
					// if it is across any edge or nearer to it than a quarter of the site's
					// distance: with the site 0.2 from an edge, points within 0.05 are refused.
					var sideSite = (b.x - a.x) * (site.y - a.y) - (b.y - a.y) * (site.x - a.x);
					var sidePoint = (b.x - a.x) * (point.y - a.y) - (b.y - a.y) * (point.x - a.x);
					if(sideSite * sidePoint < 0 || Math.Abs(sidePoint) < 0.25 * Math.Abs(sideSite))
					{
						insideSector = false;
						break;
					}
				}

				if(!insideSector)
				{
					continue;
				}
								
				pointSet.Add(point);
				// j is the index within the sector, so the sector's predefined systems are used
				// first, in array order.
				var systemSpecs = GetAvailableSystemSpecs(availableSystems, sector.name, j);
				var stellarClass = GetStellarClass(systemSpecs, stellarClassesNeedPair, spectralTypes, randomStellarClassesInSector);
				var starSystemRaces = new List<Race>();
				// In a sector with no fixed race, each system gets one or two races from the front
				// of the shuffled array, so two races always differ.
				if(sector.race == Race.Random)
				{
					races.Shuffle();
					int starSystemRacesCount = random.Range(0, 2) == 0 ? 1 : 2;
					for(int k = 0; k < starSystemRacesCount; k++)
					{
						starSystemRaces.Add(races[k]);
					}
				}
				else
				{
					// Non-capital systems in a fixed-race sector add a different second race half
					// the time; capitals keep only the sector's race.
					if(!systemSpecs.isCapital)
					{
						starSystemRaces.Add(sector.race);
						var secondRace = random.Range(0.0f, 1.0f) <= 0.5f;
						if(secondRace)
						{
							Race otherRace;
							do
							{
								otherRace = races.PickRandomItem();
							}
							while(otherRace == sector.race);
							starSystemRaces.Add(otherRace);
						}
					}
					else
					{
						starSystemRaces.Add(sector.race);
					}
				}

				sector.AddStarSystem(new StarSystem(sector, systemSpecs.name, point,
					SpectralClassToStarType(stellarClass.spectralType),
					stellarClass, starSystemRaces, GetScanPriceCredits()));
				j++;
			}

			// This sector's unpaired classes join the shared set only after the sector is done, so
			// a random-class system cannot pair with a class from its own sector.
			sector.GenerateSpanningTree();
			stellarClassesNeedPair.UnionWith(randomStellarClassesInSector);
		}

		Debug.LogWarning("Systems without spectral pair:" + stellarClassesNeedPair.Count);
	}

	private int GetScanPriceCredits()
	{
		return random.Range(800, 900);
	}

	/// <summary>
	/// A random-class spec takes a class still waiting for a pair if there is one. Otherwise it
	/// gets a random spectral type, skipping the enum's first value, with a random digit. A class
	/// that completes a pair is removed from the waiting set; any other class is recorded for the
	/// current sector. Example: Avior K3 placed in one sector waits, and a random-class system in a
	/// later sector may draw K3 and clear it.
	/// </summary>
	private StellarClass GetStellarClass(SystemSpecs specs, HashSet<StellarClass> stellarClassesNeedPair,
		Array spectralTypes, HashSet<StellarClass> randomStellarClassesInSector)
	{
		var stellarClass = specs.stellarClass;
		if (stellarClass.spectralType == SpectralType.Random)
		{
			if (stellarClassesNeedPair.Count == 0)
			{
				var spectralType = (SpectralType) spectralTypes.GetValue(random.Range(1, spectralTypes.Length));
				stellarClass = new StellarClass(spectralType, random.Range(0, CandidatesNum));
			}
			else
			{
				var rnd = random.Range(0, stellarClassesNeedPair.Count);
				stellarClass = stellarClassesNeedPair.ElementAt(rnd);
			}
		}

		if (stellarClassesNeedPair.Contains(stellarClass))
		{
			stellarClassesNeedPair.Remove(stellarClass);
		}
		else
		{
			randomStellarClassesInSector.Add(stellarClass);
		}

		return stellarClass;
	}

	/// <summary>
	/// Returns the indexInSector-th predefined entry carrying this sector's name, counting in array
	/// order. Past the end of that sector's entries, it pops the last spare spec, so each spare is
	/// used once. Example: Karagon's fourth star, index 3, finds no fourth Karagon entry and takes
	/// a spare.
	/// </summary>
	private static SystemSpecs GetAvailableSystemSpecs(List<SystemSpecs> availableSystems,
		SectorName sectorName, int indexInSector)
	{
		var index = -1;
		SystemSpecs? systemSpecs = null;
		foreach (var specs in PredefinedStarTypes)
		{
			if (specs.sectorName == sectorName)
			{
				index++;
				if (index == indexInSector)
				{
					systemSpecs = specs;
					break;
				}
			}
		}

		if (systemSpecs == null)
		{
			systemSpecs = availableSystems[availableSystems.Count - 1];
			availableSystems.RemoveAt(availableSystems.Count - 1);
		}
		return systemSpecs.Value;
	}


	/// <summary>
	/// Axis-aligned box with y growing upward, so top holds the larger y.
	/// </summary>
	private struct Bounds
	{
		public float top;
		public float bottom;
		public float left;
		public float right;

		public Bounds(float top, float bottom, float left, float right)
		{
			this.top = top;
			this.bottom = bottom;
			this.left = left;
			this.right = right;
		}
	}
	
	/// <summary>
	/// Returns the overlap of the given box with the unit square. The result is inverted when the
	/// two do not overlap, which the caller checks for.
	/// </summary>
	private Bounds UpdateBounds(Bounds bounds)
	{
		var result = new Bounds();
		result.bottom = Math.Max(bounds.bottom, generationBounds.bottom);
		result.top = Math.Min(bounds.top, generationBounds.top);
		result.left = Math.Max(bounds.left, generationBounds.left);
		result.right = Math.Min(bounds.right, generationBounds.right);
		return result;
	}

	/// <summary>
	/// Starts from a zero-size box at the site and grows it to cover every edge endpoint and every
	/// rectangle corner assigned to this sector. The result is the cell's bounding box for
	/// sampling.
	/// </summary>
	private static Bounds GetBounds(List<Vector2> sites, int sectorIndex, List<VectorLineSegment> sectorEdges, int[] cornerToSector, Vector2[] corners)
	{
		var bounds = new Bounds();
		bounds.right = sites[sectorIndex].x;
		bounds.bottom = sites[sectorIndex].y;
		bounds.left = bounds.right;
		bounds.top = bounds.bottom;
		for (int k = 0; k < sectorEdges.Count; k++)
		{
			var edge = sectorEdges[k];
			var a = edge.p0;
			var b = edge.p1;
			bounds.left = Math.Min(Math.Min(bounds.left, a.x), b.x);
			bounds.right = Math.Max(Math.Max(bounds.right, a.x), b.x);
			bounds.bottom = Math.Min(Math.Min(bounds.bottom, a.y), b.y);
			bounds.top = Math.Max(Math.Max(bounds.top, a.y), b.y);
		}

		for (int k = 0; k < cornerToSector.Length; k++)
		{
			if (cornerToSector[k] != sectorIndex)
			{
				continue;
			}

			bounds.left = Math.Min(bounds.left, corners[k].x);
			bounds.right = Math.Max(bounds.right, corners[k].x);
			bounds.bottom = Math.Min(bounds.bottom, corners[k].y);
			bounds.top = Math.Max(bounds.top, corners[k].y);
		}

		return bounds;
	}

	/// <summary>
	/// Finds the nearest site for each corner. The array starts at zero and changes only when a
	/// later site is strictly closer, so site 0 wins exact ties.
	/// </summary>
	private int[] FindCornerSector(Vector2[] corners, List<Vector2> sites)
	{
		var cornerToSector = new int[4];
		for (int i = 0; i < 4; i++)
		{
			float curDistance = Vector2.Distance(corners[i], sites[0]);
			for (int j = 1; j < SectorsCount; j++)
			{
				float distance = Vector2.Distance(corners[i], sites[j]);
				if (distance < curDistance)
				{
					curDistance = distance;
					cornerToSector[i] = j;
				}
			}
		}

		return cornerToSector;
	}

	/// <summary>
	/// Gives every sector three stars and charges it three average star regions, where
	/// avgStarRegion is the total estimated area divided by 60. Then, in 15 rounds, the sector with
	/// the largest remaining area and fewer than five stars gets one more star and is charged one
	/// region. The &gt;= in the scan makes later indices win ties. Example: a sector with 10% of
	/// the area holds six regions, has three left after the base charge, and keeps winning while
	/// its remainder is largest, up to five stars.
	/// </summary>
	private int[] CalculateStarsPerSector(List<Sector> savedSectors, List<Vector2> sites)
	{
		var areasCur = new float[SectorsCount];
		float totalArea = 0.0f;
		for (int i = 0; i < savedSectors.Count; i++)
		{
			var site = sites[i];
			var sectorEdges = savedSectors[i].GetEdges();
			float area = CalculateProximateArea(sectorEdges, site);
			areasCur[i] = area;
			totalArea += areasCur[i];
		}

		float avgStarRegion = totalArea / StarsCount;
		var starsCur = new int[SectorsCount];
		for (int i = 0; i < SectorsCount; i++)
		{
			starsCur[i] = MinStarsPerSector;
			areasCur[i] -= MinStarsPerSector * avgStarRegion;
		}

		for (int i = 0; i < SectorsCount; i++)
		{
			int pickedSectorIndex = -1;
			var minArea = float.MinValue;
			for (int j = 0; j < SectorsCount; j++)
			{
				if (areasCur[j] < minArea || starsCur[j] >= MaxStarsPerSector)
				{
					continue;
				}

				pickedSectorIndex = j;
				minArea = areasCur[j];
			}

			starsCur[pickedSectorIndex] += 1;
			areasCur[pickedSectorIndex] -= avgStarRegion;
		}

		return starsCur;
	}

	/// <summary>
	/// Starts from 15 best-candidate sites and scores each diagram by edge-length irregularity.
	/// When a diagram beats the best score, its sites become the best set, its per-site scores are
	/// added into irregularityBest, and it becomes voronoiBest. Each new trial replaces one site of
	/// the best layout, chosen by RecreateVoronoi with odds weighted by irregularityBest, so the
	/// search always mutates the best layout found so far.
	/// </summary>
	private void GenerateVoronoi(out List<Vector2> sectorBestCandidates, out Voronoi voronoiBest)
	{
		var sectorCandidates = new List<Vector2>(SectorsCount);
		sectorBestCandidates = new List<Vector2>(SectorsCount);

		for (int i = 0; i < SectorsCount; i++)
		{
			Vector2 p = Sample(sectorCandidates, generationBounds, CandidatesNum, true);
			sectorCandidates.Add(p);
		}

		var irregularityCur = new float[SectorsCount];
		var irregularityBest = new float[SectorsCount];
		var irregularityTotalBest = float.MaxValue;
		int tryIndex = 0;
		var voronoiRect = new Rect(generationBounds.left, generationBounds.bottom,
			generationBounds.right - generationBounds.left,
			generationBounds.top - generationBounds.bottom);
		var voronoi = new Voronoi(sectorCandidates, null, voronoiRect);
		voronoiBest = null;
		while (true)
		{
			var edges = voronoi.VoronoiDiagram();

			var averageEdgeLen = CalculateAverageEdgeLenght(edges);
			var totalIrregularity = CalculateIrregularity(irregularityCur, edges, averageEdgeLen, sectorCandidates);
			if (totalIrregularity < irregularityTotalBest)
			{
				sectorBestCandidates.Clear();
				sectorBestCandidates.AddRange(sectorCandidates);
				for(int i = 0; i < SectorsCount; i++)
				{
					irregularityBest[i] += irregularityCur[i];
				}

				voronoiBest = voronoi;
				irregularityTotalBest = totalIrregularity;
			}

			tryIndex++;
			if (tryIndex > GalaxyRecreationTimes)
			{
				break;
			}

			var totalSectorIrregularity = CalculateTotalSectorIrregularity(irregularityBest);
			voronoi = RecreateVoronoi(sectorCandidates, totalSectorIrregularity, irregularityBest, sectorBestCandidates);
		}
	}
	
	/// <summary>
	/// Estimates cell size as the square of the mean distance from the site to its edge midpoints.
	/// Each rectangle side touched by an edge endpoint adds one more term, the site's perpendicular
	/// distance to that side, so border cells count that side too. Only relative values matter,
	/// because CalculateStarsPerSector works with shares of the total. Example: four midpoints each
	/// 0.1 away and no border give 0.01.
	/// </summary>
	private float CalculateProximateArea(List<VectorLineSegment> sectorEdges, Vector2 sectorSite)
	{
		int edgesCount = sectorEdges.Count;
		float distanceFromCenterSum = 0.0f;
		bool rightIntersectionOccurrs = false;
		bool leftIntersectionOccurs = false;
		bool topIntersextionOccurs = false;
		bool bottomIntersectionOccurs = false;
		const float eps = 0.00001f;

		for (int j = 0; j < sectorEdges.Count; j++)
		{
			var edge = sectorEdges[j];
			Vector2 a = edge.p0;
			Vector2 b = edge.p1;
			Vector2 m = new Vector2(0.5f * (a.x + b.x), 0.5f * (a.y + b.y));
			distanceFromCenterSum += Vector2.Distance(m, sectorSite);

			if (Math.Abs(a.x - generationBounds.right) < eps || Math.Abs(b.x - generationBounds.right) < eps)
			{
				if (!rightIntersectionOccurrs)
				{
					rightIntersectionOccurrs = true;
					distanceFromCenterSum += Math.Abs(generationBounds.right - sectorSite.x);
					edgesCount++;
				}
			}

			if (Math.Abs(a.x - generationBounds.left) < eps || Math.Abs(b.x - generationBounds.left) < eps)
			{
				if (!leftIntersectionOccurs)
				{
					leftIntersectionOccurs = true;
					distanceFromCenterSum += Math.Abs(generationBounds.left - sectorSite.x);
					edgesCount++;
				}
			}

			if (Math.Abs(a.y - generationBounds.top) < eps || Math.Abs(b.y - generationBounds.top) < eps)
			{
				if (!topIntersextionOccurs)
				{
					topIntersextionOccurs = true;
					distanceFromCenterSum += Math.Abs(generationBounds.top - sectorSite.y);
					edgesCount++;
				}
			}

			if (Math.Abs(a.y - generationBounds.bottom) < eps || Math.Abs(b.y - generationBounds.bottom) < eps)
			{
				if (!bottomIntersectionOccurs)
				{
					bottomIntersectionOccurs = true;
					distanceFromCenterSum += Math.Abs(generationBounds.bottom - sectorSite.y);
					edgesCount++;
				}
			}
		}

		distanceFromCenterSum /= edgesCount;

		float h = distanceFromCenterSum;
		return h*h;
	}
	
	/// <summary>
	/// Each Sector gets its boundary edges, its region polygon with the extra border points
	/// inserted by TesellateBoundarySegments, and the jagged border pieces.
	/// </summary>
	private List<Sector> CreateSectorObjects(Voronoi voronoiBest, List<Vector2> sites)
	{
		var savedSectors = new List<Sector>(SectorsCount);
		for (int i = 0; i < SectorsCount; i++)
		{
			var polygon = voronoiBest.Region(sites[i]);
			var edges = voronoiBest.VoronoiBoundaryForSite(sites[i]);
			var boundarySegments = TesellateBoundarySegments(polygon);
			var vectorLineSegments = ConvertEdgesToVectorLineSegments(edges);
			var sector = new Sector(vectorLineSegments, polygon, boundarySegments);
			savedSectors.Add(sector);
		}

		return savedSectors;
	}

	private static List<VectorLineSegment> ConvertEdgesToVectorLineSegments(List<LineSegment> sectorEdges)
	{
		var vectorLineSegments = new List<VectorLineSegment>(sectorEdges.Count);
		for (int j = 0; j < sectorEdges.Count; j++)
		{
			var edge = sectorEdges[j];
			var vectorLineSegment = new VectorLineSegment(edge.p0.Value, edge.p1.Value);
			vectorLineSegments.Add(vectorLineSegment);
		}

		return vectorLineSegments;
	}
	
	/// <summary>
	/// For each polygon side lying along a side of the unit square, inserts a point pushed outward
	/// by at least 0.01 and at most a quarter of the side's length, and returns the two resulting
	/// pieces. The polygon list itself gains the new points. Sides not on the border produce no
	/// segment.
	/// </summary>
	private List<VectorLineSegment> TesellateBoundarySegments(List<Vector2> vertices)
	{
		var boundarySegments = new List<VectorLineSegment>();
		for (int k = 0; k < vertices.Count; k++)
		{
			var a = vertices[k];
			var b = vertices[(k + 1) % vertices.Count];
			// Special case for left border:
			if (Math.Abs(a.x - generationBounds.left) < 0.001f && Math.Abs(b.x - a.x) < 0.001f)
			{
				float miny = Mathf.Min(a.y, b.y);
				float maxy = Mathf.Max(a.y, b.y);
				float len = maxy - miny;
				var newPoint = new Vector2(generationBounds.left - random.Range(0.01f, len / 4.0f),
					random.Range(miny, maxy));
				// The loop next visits the inserted point. Since it sits at least 0.01 outside
				// this border, it fails the check that split this side.
				vertices.Insert(k + 1, newPoint);
				boundarySegments.Add(new VectorLineSegment(a, newPoint));
				boundarySegments.Add(new VectorLineSegment(newPoint, b));
			}
			else if (Math.Abs(a.x - generationBounds.right) < 0.001f
			         && Math.Abs(b.x - a.x) < 0.001f)
			{
				float miny = Mathf.Min(a.y, b.y);
				float maxy = Mathf.Max(a.y, b.y);
				float len = maxy - miny;
				// Here the new point sits at the side's mid-height; the other three cases place it
				// at a random position along the side.
				var newPoint = new Vector2(generationBounds.right + random.Range(0.01f, len / 4.0f),
					0.5f * (miny + maxy));
				vertices.Insert(k + 1, newPoint);
				boundarySegments.Add(new VectorLineSegment(a, newPoint));
				boundarySegments.Add(new VectorLineSegment(newPoint, b));
			}
			// Special case for bottom border:
			else if (Math.Abs(a.y - generationBounds.bottom) < 0.001f
			         && Math.Abs(b.y - a.y) < 0.001f)
			{
				float minx = Mathf.Min(a.x, b.x);
				float maxx = Mathf.Max(a.x, b.x);
				float len = maxx - minx;
				var newPoint = new Vector2(random.Range(minx, maxx),
					generationBounds.bottom - random.Range(0.01f, len / 4.0f));
				vertices.Insert(k + 1, newPoint);
				boundarySegments.Add(new VectorLineSegment(a, newPoint));
				boundarySegments.Add(new VectorLineSegment(newPoint, b));
			}
			else if (Math.Abs(a.y - generationBounds.top) < 0.001f && Math.Abs(b.y - a.y) < 0.001f)
			{
				float minx = Mathf.Min(a.x, b.x);
				float maxx = Mathf.Max(a.x, b.x);
				float len = maxx - minx;
				var newPoint = new Vector2(random.Range(minx, maxx),
					generationBounds.top + random.Range(0.01f, len / 4.0f));
				vertices.Insert(k + 1, newPoint);
				boundarySegments.Add(new VectorLineSegment(a, newPoint));
				boundarySegments.Add(new VectorLineSegment(newPoint, b));
			}
		}

		return boundarySegments;
	}
	
	private float CalculateTotalSectorIrregularity(float[] irregularityBest)
	{
		float result = 0.0f;
		for (int i = 0; i < SectorsCount; i++)
		{
			result += irregularityBest[i];
		}

		return result;
	}

	/// <summary>
	/// Roulette-wheel pick: starting from a random fraction of the total blame, it subtracts each
	/// site's blame in turn and stops at the first site whose blame exceeds what is left. If none
	/// does, the last site is taken. Example with blames 1, 3, 6 and a draw of 4.5: 4.5 becomes
	/// 3.5, then 0.5, so the third site is resampled. The other sites are kept, and the new one is
	/// sampled away from them.
	/// </summary>
	private Voronoi RecreateVoronoi(List<Vector2> sectorCandidates, float totalSectorIrregularity,
		float[] irregularityBest, List<Vector2> sectorBestCandidates)
	{
		sectorCandidates.Clear();
		var randomValue = totalSectorIrregularity * random.Value();
		int breakingSectorIndex = 0;
		for (; breakingSectorIndex < SectorsCount - 1; breakingSectorIndex++)
		{
			if (irregularityBest[breakingSectorIndex] > randomValue)
			{
				break;
			}

			randomValue -= irregularityBest[breakingSectorIndex];
		}

		for (int i = 0; i < SectorsCount; i++)
		{
			if (i == breakingSectorIndex)
			{
				continue;
			}

			sectorCandidates.Add(sectorBestCandidates[i]);
		}

		var p = Sample(sectorCandidates, generationBounds, CandidatesNum, true);
		// The new site takes the resampled one's index, so the blame per index stays with its site.
		sectorCandidates.Insert(breakingSectorIndex, p);
		var voronoiRect = new Rect(generationBounds.left, generationBounds.bottom,
			generationBounds.right - generationBounds.left,
			generationBounds.top - generationBounds.bottom);
		return new Voronoi(sectorCandidates, null, voronoiRect);
	}
	
	/// <summary>
	/// Scores each edge by the squared relative deviation of its length from the average and sums
	/// these; an edge 1.5 times the average scores 0.25. Each site is blamed by that score divided
	/// by the fourth power of st, the amount by which the detour a–site–b exceeds the edge length.
	/// st is zero for a site on the edge, grows with distance and is floored at 0.0001, so sites
	/// next to a bad edge take nearly all the blame.
	/// </summary>
	private float CalculateIrregularity(float[] irregularityCur, List<LineSegment> edges, float averageEdgeLen,
		List<Vector2> sectorCandidates)
	{
		float totalIrregularities = 0.0f;
		Array.Clear(irregularityCur, 0, irregularityCur.Length);
		for (int i = 0; i < edges.Count; i++)
		{
			Vector2 a = edges[i].p0.Value, b = edges[i].p1.Value;
			var lengthIrregularity = Math.Abs(Vector2.Distance(a, b)/averageEdgeLen - 1);
            lengthIrregularity = (float) Math.Pow(lengthIrregularity, 2);
			totalIrregularities += lengthIrregularity;
			
			for (int j = 0; j < SectorsCount; j++)
			{
				var st = Math.Max(0.0001f, Vector2.Distance(a, sectorCandidates[j]) 
					+ Vector2.Distance(b, sectorCandidates[j]) - Vector2.Distance(b, a));
				// вдавливание
				irregularityCur[j] += (float) (lengthIrregularity/Math.Pow(st, 4));
			}
		}

		return totalIrregularities;
	}
	
	/// <summary>
	/// Averages over the diagram edges plus the square's perimeter. The perimeter counts as four
	/// pieces plus one for each edge with an endpoint on the border, since such endpoints split a
	/// side. For the unit square, the perimeter adds 4 to the length sum.
	/// </summary>
	private float CalculateAverageEdgeLenght(List<LineSegment> edges)
	{
		float value = 0.0f;
		int edgesCount = edges.Count + 4; // including spicial boundary edges
		for (int i = 0; i < edges.Count; i++)
		{
			Vector2 a = edges[i].p0.Value, b = edges[i].p1.Value;
			value += Vector2.Distance(a, b);
			const float eps = 0.00001f;
			if (!(Math.Abs(a.x - generationBounds.right) < eps)
			    && !(Math.Abs(a.x - generationBounds.left) < eps)
			    && !(Math.Abs(a.y - generationBounds.top) < eps)
			    && !(Math.Abs(a.y - generationBounds.bottom) < eps)
			    && !(Math.Abs(b.x - generationBounds.right) < eps)
			    && !(Math.Abs(b.x - generationBounds.left) < eps)
			    && !(Math.Abs(b.y - generationBounds.top) < eps)
			    && !(Math.Abs(b.y - generationBounds.bottom) < eps))
			{
				continue;
			}

			edgesCount++;
		}

		value += 2.0f * (generationBounds.top - generationBounds.bottom
						+ generationBounds.right - generationBounds.left);
		value /= edgesCount;
		return value;
	}

	/// <summary>
	/// Best-candidate sampling: of candidatesNum uniform points, returns the one farthest from its
	/// nearest existing sample. With preserveBoundary, the draw area shrinks by 5% on each side,
	/// giving [0.05, 0.95] on the unit square. With no samples, FindClosest returns
	/// (float.MinValue, float.MinValue), the distance overflows to infinity, and the first
	/// candidate is kept.
	/// </summary>
	private Vector2 Sample(List<Vector2> samples, Bounds bounds, int candidatesNum, bool preserveBoundary = false)
	{
		Vector2 sample = new Vector2();
		var maxDistance = 0.0f;
		for (int candidate = 0; candidate < candidatesNum; candidate++)
		{
			float dx = bounds.right - bounds.left;
			float dy = bounds.top - bounds.bottom;
			float left = bounds.left;
			float bottom = bounds.bottom;
			if (preserveBoundary)
			{
				left += 0.05f*dx;
				dx *= 0.9f;
				bottom += 0.05f*dy;
				dy *= 0.9f;
			}

			var s = new Vector2(random.Value()*dx + left, random.Value()*dy + bottom);
			var d = Vector2.Distance(FindClosest(samples, s), s);
			if (d > maxDistance)
			{
				maxDistance = d;
				sample = s;
			}
		}

		return sample;
	}
	
	/// <summary>
	/// Linear nearest-point search; returns (float.MinValue, float.MinValue) for an empty list.
	/// </summary>
	private static Vector2 FindClosest(List<Vector2> samples, Vector2 point)
	{
		var result = new Vector2(float.MinValue, float.MinValue);
		var distance = float.MaxValue;
		for (int i = 0; i < samples.Count; i++)
		{
			var d = Vector2.Distance(point, samples[i]);
			if (d >= distance)
			{
				continue;
			}

			distance = d;
			result = samples[i];
		}
		return result;
	}
	
	/// <summary>
	/// Scores each system that has a same-sector neighbour within initialEnginePower as twice its
	/// same-sector reachable count plus its overall count, which already includes those neighbours.
	/// For example, 2 in the sector and 5 overall scores 9. Ties go to the system nearer the
	/// square's middle, and that system's nearest same-sector neighbour becomes the tutorial
	/// system. At least one system must qualify, because the last line reads initialSystem.sector.
	/// </summary>
	private void GetInitialSystem(Galaxy galaxy)
	{
		int reachableSystemsMax = int.MinValue;
		float curDistance = float.MaxValue;
		var middlePoint = new Vector2(0.5f, 0.5f);

		for (int i = 0; i < galaxy.sectors.Count; i++)
		{
			var sector = galaxy.sectors[i];
			for (var j = 0; j < sector.starSystems.Count; j++)
			{
				var starSystem = sector.starSystems[j];
				int inSameSectorSystemCount, overallInRangeCount;
				StarSystem nearestSystemSameSector;
				FindReachableSystemCount(galaxy, starSystem, initialEnginePower, out inSameSectorSystemCount, out overallInRangeCount, out nearestSystemSameSector);
				if (inSameSectorSystemCount == 0)
				{
					continue;
				}

				var evaluateValue = inSameSectorSystemCount * 2 + overallInRangeCount;
				bool isGoodCandidate = evaluateValue >= reachableSystemsMax;
				if (isGoodCandidate)
				{
					var curDistanceToMiddle = Vector2.Distance(starSystem.position, middlePoint);
					bool isBetterSystem = (evaluateValue == reachableSystemsMax && curDistanceToMiddle < curDistance)
                        || evaluateValue > reachableSystemsMax;
					if (isBetterSystem)
					{
						curDistance = curDistanceToMiddle;
						reachableSystemsMax = evaluateValue;
                        initialSystem = starSystem;
						tutorialQuestSystem = nearestSystemSameSector;
					}
				}
			}
		}

		initialSystem.sector.IsVisible = true;
	}

	/// <summary>
	/// Range is judged by GameController's game-unit distance against maxDistance, while the
	/// nearest same-sector system is chosen by raw position distance in the unit square.
	/// </summary>
	private static void FindReachableSystemCount(Galaxy galaxy, StarSystem initialStarSystem, int maxDistance,
		out int inSameSector, out int overall, out StarSystem nearestSystemSameSector)
	{
		inSameSector = 0;
		overall = 0;
		var nearestSystemSameSectorDistance = float.MaxValue;
		nearestSystemSameSector = null;
		
		foreach(var currentSector in galaxy.sectors)
		{
			foreach(var destinationSystem in currentSector.starSystems)
			{
				if(destinationSystem == initialStarSystem)
				{
					continue;
				}

				var distance = Singleton<GameController>.Instance.GetDistanceGameUnits(initialStarSystem, destinationSystem);
				if(distance <= maxDistance)
				{
					if(destinationSystem.sector == initialStarSystem.sector)
					{
						inSameSector++;
						var distanceToDestinationSystem = Vector2.Distance(initialStarSystem.position, destinationSystem.position);
						if (distanceToDestinationSystem < nearestSystemSameSectorDistance)
						{
							nearestSystemSameSectorDistance = distanceToDestinationSystem;
							nearestSystemSameSector = destinationSystem;
						}
					}

					overall++;
				}
			}
		}
	}
}
