/*
 * Java multi-player: players addressed by index. Loads complete, playing states change and ends of
 * file arrive through a Java listener and are raised as events with the player index.
 */
using System;
using UnityEngine;

namespace BRAROTIA.Audio.Internal.Android.Mgae
{
    /// <summary>
    /// Every call names its player by index. Load results, playing changes and ends of file arrive
    /// through the events, each carrying that index.
    /// </summary>
    public interface MultiPlayerUnit
    {
        event Action<int, LoadingStatus> LoadCompleted;
        event Action<int, bool> PlayingStateChanged;
        event Action<int> EndOfFileReached;

        void LoadResource(int playerIndex, string resourcePath);
        void LoadFile(int playerIndex, string diskPath);
        void Play(int playerIndex);
        void Pause(int playerIndex);
        void Stop(int playerIndex);
        bool IsPlaying(int playerIndex);
        float GetDuration(int playerIndex);
        float GetPosition(int playerIndex);
        void Seek(int playerIndex, float time);
        void SetVolume(int playerIndex, float volume);
        float GetVolume(int playerIndex);
        void SetSpeed(int playerIndex, float speed);
        float GetSpeed(int playerIndex);
        void SetRepeat(int playerIndex, bool enable);
        bool IsRepeat(int playerIndex);
    }

    /// <summary>
    /// Calls the Java unit's methods by name, passing the player index first.
    /// </summary>
    public class MultiPlayerUnitImpl : MultiPlayerUnit
    {
        private readonly AndroidJavaObject _this;

        public event Action<int, LoadingStatus> LoadCompleted;
        public event Action<int, bool> PlayingStateChanged;
        public event Action<int> EndOfFileReached;

        public MultiPlayerUnitImpl(AndroidJavaObject multiPlayerUnit)
        {
            _this = multiPlayerUnit;
            // The listener is set in the constructor, so events can fire as soon as the Java side
            // reports them. Handlers attached later miss any earlier reports.
            _this.Call("setListener", new Listener(this));
        }

        /// <summary>
        /// Loads a packaged resource path, while LoadFile below loads a path on disk.
        /// </summary>
        public void LoadResource(int playerIndex, string resourcePath)
        {
            _this.Call("loadResource", playerIndex, resourcePath);
        }

        public void LoadFile(int playerIndex, string diskPath)
        {
            _this.Call("loadFile", playerIndex, diskPath);
        }

        public void Play(int playerIndex)
        {
            _this.Call("play", playerIndex);
        }

        public void Pause(int playerIndex)
        {
            _this.Call("pause", playerIndex);
        }

        public void Stop(int playerIndex)
        {
            _this.Call("stop", playerIndex);
        }

        public bool IsPlaying(int playerIndex)
        {
            // The generic argument picks the Java return type that is looked up, so it has to
            // match the Java method.
            return _this.Call<bool>("isPlaying", playerIndex);
        }

        public float GetDuration(int playerIndex)
        {
            return _this.Call<float>("getDuration", playerIndex);
        }

        public float GetPosition(int playerIndex)
        {
            return _this.Call<float>("getPosition", playerIndex);
        }

        public void Seek(int playerIndex, float time)
        {
            _this.Call("seek", playerIndex, time);
        }

        public void SetVolume(int playerIndex, float volume)
        {
            _this.Call("setVolume", playerIndex, volume);
        }

        public float GetVolume(int playerIndex)
        {
            return _this.Call<float>("getVolume", playerIndex);
        }

        public void SetSpeed(int playerIndex, float speed)
        {
            _this.Call("setSpeed", playerIndex, speed);
        }

        public float GetSpeed(int playerIndex)
        {
            return _this.Call<float>("getSpeed", playerIndex);
        }

        public void SetRepeat(int playerIndex, bool enable)
        {
            _this.Call("setRepeat", playerIndex, enable);
        }

        public bool IsRepeat(int playerIndex)
        {
            return _this.Call<bool>("isRepeat", playerIndex);
        }

        /// <summary>
        /// An AndroidJavaProxy that implements the Java interface named MultiPlayerUnit$Listener,
        /// which the base constructor receives by name. The Java side calls these methods by name,
        /// so their lowercase names and parameter types have to stay as they are.
        /// </summary>
        private class Listener : AndroidJavaProxy
        {
            private readonly MultiPlayerUnitImpl _multiPlayerUnit;

            public Listener(MultiPlayerUnitImpl multiPlayerUnit)
                : base(AudioMgaeAndroidConst.JavaPackageName + ".MultiPlayerUnit$Listener")
            {
                _multiPlayerUnit = multiPlayerUnit;
            }

            // Called by the Java side, by name.
            private void onLoadCompleted(int playerIndex, int status)
            {
                // The Java status int is cast to LoadingStatus. With no subscribers, the
                // null-conditional call does nothing.
                _multiPlayerUnit.LoadCompleted?.Invoke(playerIndex, (LoadingStatus) status);
            }

            private void onPlayingStateChanged(int playerIndex, bool isPlaying)
            {
                // Passes the index and the new playing flag on unchanged.
                _multiPlayerUnit.PlayingStateChanged?.Invoke(playerIndex, isPlaying);
            }

            private void onEndOfFile(int playerIndex)
            {
                // Raised with only the index; AndroidPlayer filters on it.
                _multiPlayerUnit.EndOfFileReached?.Invoke(playerIndex);
            }
        }
    }
}
