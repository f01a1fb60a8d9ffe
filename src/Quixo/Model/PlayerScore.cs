/*
 * Keeps a player's win and loss counts, both starting at zero.
 */
using UnityEngine;

namespace Quixo.Model {
	public class PlayerScore {

		public int Win;
		public int Lost;

		public PlayerScore()
		{
			reset();
		}

		public void reset() 
		{
			Win = Lost = 0;
		}
		
		public bool isGameFinished()
		{
			// Sixteen games end it (10 wins plus 6 losses); fifteen do not.
			return Win + Lost > 15;
		}
		
		public bool isValid()
		{
			return Win >=0 && Lost >=0;
		}

	}

}
