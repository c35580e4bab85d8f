/*
 * Spectral letters after Random; StellarClass pairs one with a float digit.
 */
using System;

public enum SpectralType
{
    Random,      // 0

    O,  // 01
    B,  // 02
    A,  // 03
    F,  // 04
    G,  // 05
    K,  // 06
    M,  // 07
    L,  // 08
    T,  // 09
}
