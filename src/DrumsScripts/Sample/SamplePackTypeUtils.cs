/*
 * Maps a pack type written as text to the SamplePackType enum.
 */
using System;

namespace DrumsScripts.Sample
{
    public static class SamplePackTypeUtils
    {
        public static  SamplePackType GetSamplePackTypeForStringType(string samplePackType)
        {
            // Matching is exact and case-sensitive, so "free" or null falls to the default branch
            // and throws ArgumentException.
            switch (samplePackType)
            {
                case "Free":
                    return SamplePackType.Free;
                case "Rewarded":
                    return SamplePackType.Rewarded;
                case "Vip":
                    return SamplePackType.Vip;
                default:
                    throw new ArgumentException("Unknown type id " + samplePackType);
            }
        }
    }
}
