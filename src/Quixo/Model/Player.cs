/*
 * Pairs a player id with a name; ToString labels players A and B, and prints "Player None" for any
 * other id, ignoring the name.
 */
using QGame.Const;

namespace Quixo.Model
{
	public class Player
	{
		public Player ()
		{
		}

		public PlayerId playerId;
		public string playerName;
	
		public override string ToString()
		{
				switch(playerId)
				{
					case PlayerId.PLAYER_A:
						return "Player A: " + playerName;
					case PlayerId.PLAYER_B:
						return "Player B: " + playerName;
					default:
						return "Player None";
				}
		}
	}
}
