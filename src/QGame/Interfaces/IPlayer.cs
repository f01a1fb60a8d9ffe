/*
 * Player contract exposing its id and an indexed list of positions, with Reset and string output.
 */
using QGame.Const;
using QGame.Impl;

namespace QGame.Interfaces
{
	public interface IPlayer
	{
		PlayerId Id { get; }
		int PositionsCount { get; }

		void Reset ();

		PlayerPosition NextPosition ();

		PlayerPosition PositionAt (int index_);

		string PositionsToString ();
	}
}
