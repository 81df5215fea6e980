/*
 * Flag set of purchasable mods: 1, then 2 << n gives 2, 4, 8 … 16384, so each member has its own
 * bit.
 */
using UnityEngine;

[System.Flags]
public enum ModType 
{ 
    Pathogen = 1, Carrier = 2 << 0, BiggerBoat = 2 << 1, Clairvoyance = 2 << 2, StealthInfectionBonus = 2 << 3, CloseCallBonus = 2 << 4, 
    ThrillSeeker = 2 << 5, LastSecondBonus = 2 << 6, ViralChains = 2 << 7, SilenceBonus = 2 << 8, FreezeWaves = 2 << 9, QuickSearch = 2 << 10, 
    Trade = 2 << 11, Panic = 2 << 12, Vulnerability = 2 << 13
}
