/*
 * Drum and effect sound ids with explicit numbers. None is -1 and no member is 0, so
 * default(DrumId) is 0, which names nothing.
 */
namespace DrumsScripts.Drums
{
    public enum DrumId
    {
        None = -1,
        CowBell = 1,
        Crash1 = 2,
        Crash2 = 3,
        HitHatClosed = 4,
        HitHatFootClosed = 5,
        HitHatOpen = 6,
        HiTom = 7,
        Kick = 8,
        LowTom = 9,
        MidTom = 10,
        Ride = 11,
        Snare = 12,
        Applause = 13,
        StarFilled = 14,
        StarsAllFilled = 15,
        ScoreUpping = 16
    }
}
