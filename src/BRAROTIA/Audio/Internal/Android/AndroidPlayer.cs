/*
 * One player of the shared Java multi-player, addressed by its _index. Every control and query
 * call forwards to the unit with that index. Load callbacks wait in a queue and are matched in
 * order to the unit's LoadCompleted events for this index. Playing state and end-of-file events
 * from the unit are filtered by index and raised again with this player as the sender.
 */
using System;
using System.Collections.Generic;

namespace BRAROTIA.Audio.Internal.Android
{
    public class AndroidPlayer : Player
    {
        private readonly int _index;
        private readonly Mgae.MultiPlayerUnit _multiPlayerUnit;
        /// <summary>
        /// First in, first out. After two loads in a row, the first LoadCompleted for this index
        /// answers the first completion and the second answers the second.
        /// </summary>
        private readonly Queue<Action<LoadingResult>> _loadCompletions = new Queue<Action<LoadingResult>>();

        public event Action<Player, bool> PlayingStateChanged;
        public event Action<Player> EndOfFileReached;

        public AndroidPlayer(int index, Mgae.MultiPlayerUnit multiPlayerUnit)
        {
            _index = index;
            _multiPlayerUnit = multiPlayerUnit;
            // Every AndroidPlayer on the same unit receives every unit event, which is why each
            // handler below checks the player index.
            multiPlayerUnit.LoadCompleted += MultiPlayerUnitOnLoadCompleted;
            multiPlayerUnit.PlayingStateChanged += MultiPlayerUnitOnPlayingStateChanged;
            multiPlayerUnit.EndOfFileReached += MultiPlayerUnitOnEndOfFileReached;
        }

        public void LoadExternal(string diskPath, Action<LoadingResult> completion)
        {
            _loadCompletions.Enqueue(completion);
            _multiPlayerUnit.LoadFile(_index, diskPath);
        }

        public void LoadInternal(string resourcePath, Action<LoadingResult> completion)
        {
            _loadCompletions.Enqueue(completion);
            _multiPlayerUnit.LoadResource(_index, resourcePath);
        }

        public void Play()
        {
            _multiPlayerUnit.Play(_index);
        }

        public void Pause()
        {
            _multiPlayerUnit.Pause(_index);
        }

        public void Stop()
        {
            _multiPlayerUnit.Stop(_index);
        }

        public bool IsPlaying()
        {
            return _multiPlayerUnit.IsPlaying(_index);
        }

        public float GetTotalTime()
        {
            return _multiPlayerUnit.GetDuration(_index);
        }

        public float GetCurrentTime()
        {
            return _multiPlayerUnit.GetPosition(_index);
        }

        public void Seek(float time)
        {
            _multiPlayerUnit.Seek(_index, time);
        }

        public void SetVolume(float newVolume)
        {
            _multiPlayerUnit.SetVolume(_index, newVolume);
        }

        public float GetVolume()
        {
            return _multiPlayerUnit.GetVolume(_index);
        }

        public void SetSpeed(float newSpeed)
        {
            _multiPlayerUnit.SetSpeed(_index, newSpeed);
        }

        public float GetSpeed()
        {
            return _multiPlayerUnit.GetSpeed(_index);
        }

        public void SetRepeat(bool enable)
        {
            _multiPlayerUnit.SetRepeat(_index, enable);
        }

        public bool IsRepeat()
        {
            return _multiPlayerUnit.IsRepeat(_index);
        }

        private void MultiPlayerUnitOnLoadCompleted(int playerIndex, LoadingStatus status)
        {
            // Events for other players are dropped, and so is a completion that arrives when no
            // load is waiting.
            if (playerIndex != _index || _loadCompletions.Count == 0) return;
            var completion = _loadCompletions.Dequeue();
            // A null completion still takes its place in the queue, so the completions queued
            // after it stay paired with the right loads.
            if (completion != null) completion(new LoadingResult(status));
        }

        private void MultiPlayerUnitOnPlayingStateChanged(int playerIndex, bool isPlaying)
        {
            if (playerIndex == _index && PlayingStateChanged != null) PlayingStateChanged(this, isPlaying);
        }

        private void MultiPlayerUnitOnEndOfFileReached(int playerIndex)
        {
            if (playerIndex == _index && EndOfFileReached != null) EndOfFileReached(this);
        }
    }
}
