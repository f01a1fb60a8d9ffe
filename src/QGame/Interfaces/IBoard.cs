/*
 * Contract for a game board: it takes and removes player positions, evaluates per-player rates,
 * and reports whether the game is finished, won or drawn. Cells are read by layer, row and column.
 */
using QGame.Const;
using QGame.Impl;

namespace QGame.Interfaces
{
	public interface IBoard
	{
		PlayBoards Desks { get; }

		int RowSize { get; }

		int ColSize { get; }

		long[] Nodes { get; set; }

		void Reset ();

		void ResetRates ();

		void Continue ();

		bool AddNextPosition (PlayerPosition pos_);

		void RemovePosition (PlayerPosition pos_);

		void EvaluateRates ();

		bool IsFinished ();

		bool IsPlayerWinner (PlayerId id_);

		bool IsDeuce ();

		PlayerRate Rate (PlayerId id_);

		PlayerRate CopyRate (PlayerId id_);

		PlayerId MarkOnPoz (int layer_index_, int r_index_, int c_index_);

		PlayBoards CopyPlayBoards ();

		long[] NextPlayNodes (PlayerPosition next_);

		string ToString ();
	}
}
