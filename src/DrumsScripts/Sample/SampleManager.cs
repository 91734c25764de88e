/*
 * Plays drum sounds from two sample packs that are chosen separately, one for free style and one
 * in game, with SampleManagerPlayOption selecting the pack on each Play or Stop. Each pack can be
 * read or set, and each change raises its own event. Sprites for packs, free-style drums and the
 * free-style background are also served here.
 */
using System.Collections.Generic;
using UnityEngine;
using DrumId = DrumsScripts.Drums.DrumId;

namespace DrumsScripts.Sample
{
    public interface SampleManager
    {
        event OnSamplePlayingStateChanged SamplePlayingStateChangedEvent;
        event OnFreeStyleSamplePackChanged FreeStyleSamplePackChangedEvent;
        event OnInGameSamplePackChanged InGameSamplePackChangedEvent;

        void Play(DrumId drumId, SampleManagerPlayOption sampleManagerPlayOption);

        void StopAll();

        void Stop(DrumId drumId, SampleManagerPlayOption sampleManagerPlayOption);

        List<SamplePack> GetSamplePacks();

        SamplePack GetFreeStyleSamplePack();

        void SetFreeStyleSamplePack(SamplePackId freeStyleSamplePackId);

        SamplePack GetInGameSamplePack();

        SamplePackId GetInGameSamplePackId();

        void SetInGameSamplePack(SamplePackId inGameSamplePackId);

        Sprite GetSamplePackSprite(SamplePackId samplePackId);

        Sprite GetFreeStyleDrumSprite(DrumId drumId);
        
        Sprite GetFreeStyleBgSprite();
    }
}
