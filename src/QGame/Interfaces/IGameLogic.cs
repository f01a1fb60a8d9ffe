/*
 * Game-logic contract with home and away sides: Init sets who starts, moves are played per side,
 * and queries report turn, cells, winner and draw.
 */
using QGame.Const;
using QGame.Impl;

namespace QGame.Interfaces
{
	public interface IGameLogic
	{
		PlayerId Player { get; }

		void Init (PlayerId who_starts_);

		bool PlayWithPosition (PlayerPosition next_);

		bool PlayWithAwayPlayerPosition (PlayerPosition next_);

		PlayerId NextToGo ();

		PlayerId GetIdFromBoard (int l_, int r_, int c_);

		bool IsGameOver ();

		bool IsHomePlayerWinner ();

		bool IsAwayPlayerWinner ();

		PlayerPositions GetWinnerPositions ();

		bool IsDeuce ();
	}
}
