/*
 * Nullable, so a missing stored choice stays distinct from Low, the enum's zero value.
 */
using System;

namespace DrumsScripts.Quality
{
    public interface QualityRepository
    {
        Nullable<Quality> GetQuality();

        void SetQuality(Quality quality);
    }
}
