/*
 * Nineteen named sectors, then Random, so Random's value is 19.
 */
using System;

public enum SectorName
{
    Gurt, Hisha, Karagon, Zondur, Atlanta, Taolis, Kio, Onika, Hoot, Faavi, Mergaz,
    Ila, Peretz, Elta, Valgir, Tamuto, Narobi, Denver, Regget,

    Random // для использования в квестах
}
