// Stand-in for Rewired (ReInput.players): the players, here the one player with id 0.
using System.Collections.Generic;

namespace Rewired
{
    public sealed class PlayerHelper
    {
        readonly List<Player> players = new List<Player>();

        internal PlayerHelper()
        {
            players.Add(new Player(0, "Player0"));
        }

        /// <summary>
        /// The player with this id, or null when there is none.
        /// </summary>
        public Player GetPlayer(int playerId)
        {
            foreach (Player player in players)
            {
                if (player.id == playerId)
                {
                    return player;
                }
            }
            return null;
        }

        internal IList<Player> AllPlayers
        {
            get { return players; }
        }
    }
}
