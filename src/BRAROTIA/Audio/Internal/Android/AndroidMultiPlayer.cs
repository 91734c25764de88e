/*
 * Exposes a fixed set of players over one shared native multi-player unit. There is one
 * AndroidPlayer for each index from 0 to nbPlayers − 1, and each gets its own index and the shared
 * unit.
 */
using System;
using BRAROTIA.Audio.Internal.Android.Mgae;

namespace BRAROTIA.Audio.Internal.Android
{
    public class AndroidMultiPlayer : MultiPlayerUnit
    {
        private readonly Player[] _players;

        public AndroidMultiPlayer(Mgae.MultiPlayerUnit multiPlayerUnit, int nbPlayers)
        {
            _players = new Player[nbPlayers];
            for (var i = 0; i < nbPlayers; i++)
            {
                var player = new AndroidPlayer(i, multiPlayerUnit);
                _players[i] = player;
            }
        }

        public Player GetPlayer(int index)
        {
            // An out-of-range index throws instead of returning null.
            if (index < 0 || index >= _players.Length)
                throw new IndexOutOfRangeException("Player index range: [0; " + _players.Length + "] Found: " + index);

            return _players[index];
        }
    }
}
