/*
 * Picks which drum samples play for each drum in two contexts: free style and in game. Each
 * context has its own selected pack. At construction it reads the stored last free-style pack,
 * keeping it only if the user is subscribed or the pack is Free, and loads the samples. Every pack
 * change reloads into the audio manager the game samples plus both selected packs. Playing a drum
 * looks up its sample in the active pack first and falls back to the shared game samples.
 * Playing-state events combine the manager's own start notification with the audio manager's stop
 * event.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Audio;
using DrumsScripts.Common;
using DrumsScripts.Drums;
using UnityEngine;

namespace DrumsScripts.Sample
{
    public class SampleManagerImpl : SampleManager
    {
        /// <summary>
        /// Used when nothing was stored and when a non-subscriber's stored pack is not Free.
        /// </summary>
        public const SamplePackId DefaultSamplePackId = SamplePackId.SamplePackIdRock;

        public event OnSamplePlayingStateChanged SamplePlayingStateChangedEvent;
        public event OnFreeStyleSamplePackChanged FreeStyleSamplePackChangedEvent;
        public event OnInGameSamplePackChanged InGameSamplePackChangedEvent;

        private readonly AudioManager _audioManager;
        private readonly Dictionary<SamplePackId, List<Sample>> _drumsSamples;
        private readonly List<Sample> _gameSamples;
        private readonly List<SamplePack> _samplePacks;
        private readonly List<SamplePackData> _samplePackDatas;
        private readonly LastUsedSamplePackStorage _lastUsedSamplePackStorage;

        private SamplePackId _freeStyleSamplePackId;
        /// <summary>
        /// Not assigned in the constructor, so it holds the enum's default value until
        /// SetInGameSamplePack is called.
        /// </summary>
        private SamplePackId _inGameSamplePackId;

        public SampleManagerImpl(
            AudioManager audioManager,
            SamplePackRepository samplePackRepository,
            SampleProvider sampleProvider,
            LastUsedSamplePackStorage lastUsedSamplePackStorage,
            bool isSubscribe
        )
        {
            Precondition.CheckNotNull(audioManager);
            Precondition.CheckNotNull(samplePackRepository);
            Precondition.CheckNotNull(lastUsedSamplePackStorage);
            Precondition.CheckNotNull(isSubscribe);
            
            _audioManager = audioManager;
            _lastUsedSamplePackStorage = lastUsedSamplePackStorage;

            _samplePackDatas = samplePackRepository.GetSamplePackData();
            _drumsSamples = sampleProvider.CreateDrumsSamples();
            _gameSamples = sampleProvider.CreateGameSamples();
            // Must be built before GetSelectedFreeStyleSamplePackId, which looks up the stored
            // pack's type in this list.
            _samplePacks = CreateSamplePacks();

            SamplePackId lastUsedSamplePackId = lastUsedSamplePackStorage.ReadLastUsedSamplePackId();
            SamplePackId selectedSamplePackId = GetSelectedFreeStyleSamplePackId(lastUsedSamplePackId, isSubscribe);
            _freeStyleSamplePackId = selectedSamplePackId;

            LoadSamples();
            _audioManager.SampleStoppedPlayingEvent += AudioManagerOnSampleStoppedPlaying;
        }

        public void Play(DrumId drumId, SampleManagerPlayOption sampleManagerPlayOption)
        {
            Sample sampleToPlay = GetSample(drumId, sampleManagerPlayOption);
            // Audio rendering is turned on before each play.
            _audioManager.SetAudioRendering(true);
            _audioManager.PlaySample(sampleToPlay);

            if (SamplePlayingStateChangedEvent != null)
            {
                // Only the start is raised here; the matching false comes from
                // AudioManagerOnSampleStoppedPlaying.
                SamplePlayingStateChangedEvent(sampleToPlay, true);
            }
        }

        public void StopAll()
        {
            _audioManager.StopAllSamples();
        }

        public void Stop(DrumId drumId, SampleManagerPlayOption sampleManagerPlayOption)
        {
            Sample sampleToStop = GetSample(drumId, sampleManagerPlayOption);
            _audioManager.StopSample(sampleToStop);
        }

        /// <summary>
        /// Resolves the sample for a drum from the pack of the chosen context, then from the game
        /// samples. It throws if that context has no pack or nothing matches. The pack lookup also
        /// throws if _drumsSamples has no entry for the selected id.
        /// </summary>
        private Sample GetSample(DrumId drumId, SampleManagerPlayOption sampleManagerPlayOption)
        {
            List<Sample> drumSamples;
            switch (sampleManagerPlayOption)
            {
                case SampleManagerPlayOption.FreeStylePack:
                    if (_freeStyleSamplePackId == SamplePackId.Undefined)
                    {
                        throw new Exception("Select a sample pack first, _freeStyleSamplePackId undefined");
                    }

                    drumSamples = _drumsSamples[_freeStyleSamplePackId];
                    break;

                case SampleManagerPlayOption.InGamePack:
                    if (_inGameSamplePackId == SamplePackId.Undefined)
                    {
                        throw new Exception("Select a sample pack first, _inGameSamplePackId undefined");
                    }

                    drumSamples = _drumsSamples[_inGameSamplePackId];
                    break;


                default:
                    throw new ArgumentOutOfRangeException("sampleManagerPlayOption", sampleManagerPlayOption, null);
            }

            foreach (Sample drumSample in drumSamples)
            {
                if (drumSample.DrumId == drumId)
                {
                    return drumSample;
                }
            }

            // Drums missing from the pack use the shared game samples.
            foreach (Sample gameSample in _gameSamples)
            {
                if (gameSample.DrumId == drumId)
                {
                    return gameSample;
                }
            }

            throw new Exception("No sample match the DrumIds : " + drumId);
        }

        public List<SamplePack> GetSamplePacks()
        {
            // Returns a copy, so callers can change the list without touching the manager's own
            // list.
            return new List<SamplePack>(_samplePacks);
        }

        public SamplePack GetFreeStyleSamplePack()
        {
            return SamplePack.ExtractSamplePack(_samplePacks, _freeStyleSamplePackId);
        }

        public void SetFreeStyleSamplePack(SamplePackId freeStyleSamplePackId)
        {
            if (freeStyleSamplePackId == SamplePackId.Undefined)
            {
                throw new Exception("Undefined pack selection not supported");
            }

            // Reselecting the same pack skips the reload, the write to storage and the event.
            if (_freeStyleSamplePackId == freeStyleSamplePackId)
            {
                return;
            }

            _freeStyleSamplePackId = freeStyleSamplePackId;

            LoadSamples();

            // Only the free-style choice is saved; the in-game pack is not stored.
            _lastUsedSamplePackStorage.WriteLastUsedSamplePackId(_freeStyleSamplePackId);

            if (FreeStyleSamplePackChangedEvent != null)
            {
                FreeStyleSamplePackChangedEvent();
            }
        }

        public SamplePack GetInGameSamplePack()
        {
            return SamplePack.ExtractSamplePack(_samplePacks, _inGameSamplePackId);
        }

        public SamplePackId GetInGameSamplePackId()
        {
            return _inGameSamplePackId;
        }

        public void SetInGameSamplePack(SamplePackId inGameSamplePackId)
        {
            if (inGameSamplePackId == SamplePackId.Undefined)
            {
                throw new Exception("Undefined pack selection not supported");
            }

            if (_inGameSamplePackId == inGameSamplePackId)
            {
                return;
            }

            _inGameSamplePackId = inGameSamplePackId;

            LoadSamples();

            if (InGameSamplePackChangedEvent != null)
            {
                InGameSamplePackChangedEvent();
            }
        }

        public Sprite GetSamplePackSprite(SamplePackId samplePackId)
        {
            foreach (var samplePackData in _samplePackDatas)
            {
                if (samplePackData.SamplePackId == samplePackId)
                {
                    return samplePackData.PackSprite;
                }
            }

            throw new ArgumentException("Sprite not found in the sample repo: " + samplePackId);
        }

        public Sprite GetFreeStyleDrumSprite(DrumId drumId)
        {
            foreach (var samplePackData in _samplePackDatas)
            {
                // Builds the sprite dictionary for each pack entry it passes. The drum lookup
                // throws KeyNotFoundException if the selected pack has no sprite for that drum.
                Dictionary<DrumId, Sprite> drumSprites = samplePackData.ComputeDrumSprites();

                if (samplePackData.SamplePackId == _freeStyleSamplePackId)
                {
                    return drumSprites[drumId];
                }
            }

            throw new ArgumentException("Sprite not found in the sample repo: " + drumId);
        }

        public Sprite GetFreeStyleBgSprite()
        {
            foreach (var samplePackData in _samplePackDatas)
            {
                if (samplePackData.SamplePackId == _freeStyleSamplePackId)
                {
                    return samplePackData.FreeBg;
                }
            }

            throw new ArgumentException("There is no samplePackData for the sample pack id " + _freeStyleSamplePackId);
        }

        /// <summary>
        /// Subscribers keep any stored pack; others keep it only if it is Free. For example, a
        /// stored Jazz pack (Vip) for a non-subscriber gives Rock. GetIndex throws if the stored id
        /// is defined but not in _samplePacks.
        /// </summary>
        private SamplePackId GetSelectedFreeStyleSamplePackId(SamplePackId lastUsedSamplePackId, bool isSubscribe)
        {
            if (lastUsedSamplePackId == SamplePackId.Undefined)
            {
                return DefaultSamplePackId;
            }

            if (isSubscribe)
            {
                return lastUsedSamplePackId;
            }

            int index = SamplePack.GetIndex(_samplePacks, lastUsedSamplePackId);
            SamplePackType samplePackType = _samplePacks[index].GetSamplePackType();
            return samplePackType == SamplePackType.Free ? lastUsedSamplePackId : DefaultSamplePackId;
        }

        /// <summary>
        /// Loads the shared game samples plus both selected packs. When both contexts use the same
        /// pack, it is added only once. An Undefined selection contributes nothing.
        /// </summary>
        private void LoadSamples()
        {
            var samplesMustBeLoaded = new List<Sample>(_gameSamples);

            if (_inGameSamplePackId != SamplePackId.Undefined)
            {
                samplesMustBeLoaded.AddRange(_drumsSamples[_inGameSamplePackId]);
            }

            if (_freeStyleSamplePackId != SamplePackId.Undefined && _freeStyleSamplePackId != _inGameSamplePackId)
            {
                samplesMustBeLoaded.AddRange(_drumsSamples[_freeStyleSamplePackId]);
            }

            _audioManager.LoadSamples(samplesMustBeLoaded);
        }

        private void AudioManagerOnSampleStoppedPlaying(Sample sample)
        {
            if (SamplePlayingStateChangedEvent != null)
            {
                SamplePlayingStateChangedEvent(sample, false);
            }
        }

        /// <summary>
        /// A fixed catalogue pairing each pack with its access type (Free, Rewarded or Vip) and
        /// display name; Rock is the only Free pack.
        /// </summary>
        private static List<SamplePack> CreateSamplePacks()
        {
            var samplePacks = new List<SamplePack>();
            samplePacks.Add(new SamplePack(SamplePackId.SamplePackIdRock, SamplePackType.Free, "Rock"));
            samplePacks.Add(new SamplePack(SamplePackId.SamplePackIdElectro, SamplePackType.Rewarded, "Electro"));
            samplePacks.Add(new SamplePack(SamplePackId.SamplePackIdJazz, SamplePackType.Vip, "Jazz"));
            samplePacks.Add(new SamplePack(SamplePackId.SamplePackIdMetal, SamplePackType.Rewarded, "Metal"));
            samplePacks.Add(new SamplePack(SamplePackId.SamplePackIdPercu, SamplePackType.Vip, "Djembe"));

            return samplePacks;
        }
    }
}
