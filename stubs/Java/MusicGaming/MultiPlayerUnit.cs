// Stand-in for the multi-player of the device audio engine (com.brarotia.sdk.audioengine.musicgaming.MultiPlayerUnit):
// players keep a position that advances with the engine clock; loads, playing-state changes and end of file
// reach the listener (MultiPlayerUnit$Listener) at the next engine step, as from the engine's own thread.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Java.MusicGaming
{
    public class PlayerState
    {
        public string File;
        public float Duration;
        public float Position;
        public bool Playing;
        public float Volume = 1;
        public float Speed = 1;
        public bool Repeat;

        public override string ToString()
        {
            return (File ?? "(nothing)") + " " + Position.ToString("0.00") + "/" + Duration.ToString("0.00") + " s" + (Playing ? " playing" : "");
        }
    }

    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.MultiPlayerUnit")]
    public class MultiPlayerUnit
    {
        // Load outcomes as the listener gets them (the order of the game's LoadingStatus).
        public const int LoadOk = 0;
        public const int LoadAudioFormatNotSupported = 2;
        public const int LoadFailed = 4;

        // One state per player (host/test-facing).
        public readonly PlayerState[] Players;

        private readonly List<object[]> _events = new List<object[]>();
        private AndroidJavaProxy _listener;

        public MultiPlayerUnit(int nbPlayers)
        {
            Players = new PlayerState[nbPlayers];
            for (var i = 0; i < nbPlayers; i++) Players[i] = new PlayerState();
        }

        public void setListener(AndroidJavaProxy listener)
        {
            _listener = listener;
        }

        public void loadResource(int playerIndex, string resourcePath)
        {
            Load(playerIndex, AudioFiles.FindResource(resourcePath));
        }

        public void loadFile(int playerIndex, string diskPath)
        {
            Load(playerIndex, File.Exists(diskPath) ? diskPath : null);
        }

        public void play(int playerIndex)
        {
            var player = Players[playerIndex];
            if (player.File == null) return;
            if (player.Position >= player.Duration) player.Position = 0;
            SetPlaying(playerIndex, true);
        }

        public void pause(int playerIndex)
        {
            SetPlaying(playerIndex, false);
        }

        public void stop(int playerIndex)
        {
            SetPlaying(playerIndex, false);
            Players[playerIndex].Position = 0;
        }

        public bool isPlaying(int playerIndex)
        {
            return Players[playerIndex].Playing;
        }

        public float getDuration(int playerIndex)
        {
            return Players[playerIndex].Duration;
        }

        public float getPosition(int playerIndex)
        {
            return Players[playerIndex].Position;
        }

        public void seek(int playerIndex, float time)
        {
            Players[playerIndex].Position = Math.Clamp(time, 0, Players[playerIndex].Duration);
        }

        public void setVolume(int playerIndex, float volume)
        {
            Players[playerIndex].Volume = volume;
        }

        public float getVolume(int playerIndex)
        {
            return Players[playerIndex].Volume;
        }

        public void setSpeed(int playerIndex, float speed)
        {
            Players[playerIndex].Speed = speed;
        }

        public float getSpeed(int playerIndex)
        {
            return Players[playerIndex].Speed;
        }

        public void setRepeat(int playerIndex, bool enable)
        {
            Players[playerIndex].Repeat = enable;
        }

        public bool isRepeat(int playerIndex)
        {
            return Players[playerIndex].Repeat;
        }

        private void Load(int playerIndex, string file)
        {
            var player = Players[playerIndex];
            SetPlaying(playerIndex, false);
            var duration = file == null ? -1 : AudioFiles.ReadDuration(file);
            var status = file == null ? LoadFailed : duration < 0 ? LoadAudioFormatNotSupported : LoadOk;
            player.File = status == LoadOk ? file : null;
            player.Duration = Math.Max(duration, 0);
            player.Position = 0;
            _events.Add(new object[] { "onLoadCompleted", playerIndex, status });
        }

        private void SetPlaying(int playerIndex, bool playing)
        {
            if (Players[playerIndex].Playing == playing) return;
            Players[playerIndex].Playing = playing;
            _events.Add(new object[] { "onPlayingStateChanged", playerIndex, playing });
        }

        internal void Advance(float seconds)
        {
            for (var i = 0; i < Players.Length; i++)
            {
                var player = Players[i];
                if (!player.Playing) continue;
                player.Position += seconds * player.Speed;
                if (player.Position < player.Duration) continue;
                if (player.Repeat && player.Duration > 0)
                {
                    player.Position %= player.Duration;
                    continue;
                }

                player.Position = player.Duration;
                SetPlaying(i, false);
                _events.Add(new object[] { "onEndOfFile", i });
            }

            var events = _events.ToArray();
            _events.Clear();
            foreach (var e in events) _listener?.Invoke((string) e[0], e[1..]);
        }
    }
}
