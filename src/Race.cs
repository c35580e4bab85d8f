using System;

/// <summary>
/// Flags enum: each race is a distinct bit, so races combine with |. Random = 0 means no bits set.
/// Any = 64 is its own bit and not the union of the others, and bit 32 is unused.
/// </summary>
[Flags]
public enum Race : byte
{
    Random = 0,
    Maloq = 1,
    Peleng = 2,
    Human = 4,
    Faeyan = 8,
    Gaalian = 16,
    Any = 64,
    // Races named only in hints as absent (HintGenerator); no system has them. Not flags.
    Ufo = 128,
    Squid = 129,
    Reptilians = 130,
    Mollusc = 131,
    Ant = 132

}
