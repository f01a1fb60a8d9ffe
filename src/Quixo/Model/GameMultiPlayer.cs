using QGame.Impl;
using QGame.Const;
using QGame.Interfaces;


namespace Quixo.Model
{
	/// <summary>
	/// Entry point of a duel, kept for the whole match; every cube reuses it through InitGame.
	/// </summary>
	public class GameMultiPlayer
	{
		private IGameLogic impl;

		/// <summary>
		/// With true the home player holds mark A, as on both phones of a duel.
		/// </summary>
		public GameMultiPlayer(bool isHomePlayerA)
		{
			impl = new GameMultiPlayerImpl(isHomePlayerA);
		}

		public void InitGame(PlayerId who_starts_)
		{
			impl.Init(who_starts_);
		}

		public bool PlayWithPosition(PlayerPosition pos_)
		{
			return impl.PlayWithPosition(pos_);
		}

		public bool PlayWithAwayPlayerPosition(PlayerPosition pos_)
		{
			return impl.PlayWithAwayPlayerPosition(pos_);
		}

		public PlayerId NextOnStep() { return impl.NextToGo(); }

		public bool IsGameOver() { return impl.IsGameOver(); }

		public bool IsHomePlayerWinner() { return impl.IsHomePlayerWinner(); }

		public bool IsAwayPlayerWinner() { return impl.IsAwayPlayerWinner(); }

		public bool IsDeuce() { return impl.IsDeuce(); }

		public PlayerPositions GetWinnerPositions()
		{
			return impl.GetWinnerPositions();
		}

		public PlayerId Player { get { return impl.Player; } }
	}
}
