/*
 * Holds one sample pack's artwork as a Unity asset: its id, a pack image, a background and one
 * sprite per drum. ComputeDrumSprites turns the per-drum fields into a lookup keyed by DrumId.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Drums;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DrumsScripts.Sample
{
    /// <summary>
    /// The attribute lets these assets be created from the editor's Create menu under the given
    /// file and menu names.
    /// </summary>
    [CreateAssetMenu(fileName = "SamplePackCover", menuName = "BRAROTIADrum/SamplePackCover")]
    public class SamplePackData : UnityEngine.ScriptableObject
    {
        public SamplePackId SamplePackId;
        public Sprite PackSprite;
        public Sprite CowBellSprite;
        public Sprite Crash1Sprite;
        public Sprite Crash2Sprite;
        public Sprite HitHatClosedSprite;
        public Sprite HiTomSprite;
        public Sprite KickSprite;
        public Sprite LowTomSprite;
        public Sprite MidTomSprite;
        public Sprite RideSprite;
        public Sprite SnareSprite;
        public Sprite FreeBg;

        /// <summary>
        /// Builds a new dictionary on each call with ten entries, one per drum field. PackSprite
        /// and FreeBg are left out, and an unassigned field is added as a null value rather than
        /// skipped.
        /// </summary>
        public Dictionary<DrumId, Sprite> ComputeDrumSprites()
        {
            var drumSprites = new Dictionary<DrumId, Sprite>();
            drumSprites.Add(DrumId.CowBell, CowBellSprite);
            drumSprites.Add(DrumId.Crash1, Crash1Sprite);
            drumSprites.Add(DrumId.Crash2, Crash2Sprite);
            drumSprites.Add(DrumId.HitHatClosed, HitHatClosedSprite);
            drumSprites.Add(DrumId.HiTom, HiTomSprite);
            drumSprites.Add(DrumId.Kick, KickSprite);
            drumSprites.Add(DrumId.LowTom, LowTomSprite);
            drumSprites.Add(DrumId.MidTom, MidTomSprite);
            drumSprites.Add(DrumId.Ride, RideSprite);
            drumSprites.Add(DrumId.Snare, SnareSprite);
            return drumSprites;
        }
    }
}
