/*
 * Serializable player state: position, ship type and a PlayerParams dictionary. Every numeric stat
 * property forwards to playerParams, so the values live in that dictionary and are saved only
 * there. Opt-in serialization writes just the SerializeField members.
 */
using FullSerializer;
using UnityEngine;

[fsObject(MemberSerialization = fsMemberSerialization.OptIn)]
public class PlayerData {
    // -----------------------------
    // GAMEPLAY FIELDS
    // -----------------------------

    [SerializeField]
    public StarSystem position;
    [SerializeField]
    public int shipType;
    [SerializeField]
    public PlayerParams playerParams = new PlayerParams();

    /// <summary>
    /// Setting Position marks the new system visited; a null value throws here.
    /// </summary>
    public StarSystem Position {
        get {
            return position;
        }
        set {
            position = value;
            position.visited = true;
        }
    }

    /// <summary>
    /// Leaves playerParams empty, so every stat reads 0 until it is set.
    /// </summary>
    public PlayerData() {}

    /// <summary>
    /// Assigns the position field directly, so the start system is not marked visited; ShieldLevel
    /// is not set and reads 0.
    /// </summary>
    public PlayerData(StarSystem position, int fuel, int structure,
                      int engineLevel, int hullLevel, int cannonLevel1, int cannonLevel2, int cannonLevel3, int cannonLevel4, int cannonLevel5,
                      int money, int luck, int shipType) {
        this.position = position;

        Fuel = fuel;
        EngineLevel = engineLevel;
        CannonLevel1 = cannonLevel1;
        CannonLevel2 = cannonLevel2;
        CannonLevel3 = cannonLevel3;
        CannonLevel4 = cannonLevel4;
        CannonLevel5 = cannonLevel5;
        HullLevel = hullLevel;

        // Both take the same value, so Structure starts equal to its maximum.
        Structure = structure;
        MaxStructure = structure;

        Money = money;
        Luck = luck;

        this.shipType = shipType;
    }


    // -----------------------------
    // Link fields
    // -----------------------------
    public int MaxStructure
    {
        get
        {
            return playerParams.MaxStructure;
        }
        set
        {
            playerParams.MaxStructure = value;
        }
    }
    /// <summary>
    /// These link properties hold no state of their own; reads and writes go straight through to
    /// playerParams, which is where the values persist.
    /// </summary>
    public int Fuel
    {
        get
        {
            return playerParams.Fuel;
        }
        set
        {
            playerParams.Fuel = value;
        }
    }
    public int Money
    {
        get
        {
            return playerParams.Money;
        }
        set
        {
            playerParams.Money = value;
        }
    }
    public int Structure
    {
        get
        {
            return playerParams.Structure;
        }
        set
        {
            playerParams.Structure = value;
        }
    }
    public int Luck
    {
        get
        {
            return playerParams.Luck;
        }
        set
        {
            playerParams.Luck = value;
        }
    }
    public int EngineLevel
    {
        get
        {
            return playerParams.EngineLevel;
        }
        set
        {
            playerParams.EngineLevel = value;
        }
    }
    public int CannonLevel1
    {
        get
        {
            return playerParams.CannonLevel1;
        }
        set
        {
            playerParams.CannonLevel1 = value;
        }
    }

    public int CannonLevel2
    {
        get
        {
            return playerParams.CannonLevel2;
        }
        set
        {
            playerParams.CannonLevel2 = value;
        }
    }

    public int CannonLevel3
    {
        get
        {
            return playerParams.CannonLevel3;
        }
        set
        {
            playerParams.CannonLevel3 = value;
        }
    }

    public int CannonLevel4
    {
        get
        {
            return playerParams.CannonLevel4;
        }
        set
        {
            playerParams.CannonLevel4 = value;
        }
    }

    public int CannonLevel5
    {
        get
        {
            return playerParams.CannonLevel5;
        }
        set
        {
            playerParams.CannonLevel5 = value;
        }
    }
    public int HullLevel
    {
        get
        {
            return playerParams.HullLevel;
        }
        set
        {
            playerParams.HullLevel = value;
        }
    }
    /// <summary>
    /// ShieldLevel is a link like the others, but the constructor never sets it.
    /// </summary>
    public int ShieldLevel
    {
        get
        {
            return playerParams.ShieldLevel;
        }
        set
        {
            playerParams.ShieldLevel = value;
        }
    }

    /// <summary>
    /// Merges: keys present in overridingPlayerParams overwrite the stored values, other keys are
    /// kept, and nothing is removed.
    /// </summary>
    public void Update(PlayerParams overridingPlayerParams)
    {
        playerParams.Update(overridingPlayerParams);
    }
}
