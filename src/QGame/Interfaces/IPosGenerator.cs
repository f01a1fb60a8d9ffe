/*
 * Produces a list of positions for the player set through Id.
 */
using QGame.Const;
using QGame.Impl;

namespace QGame.Interfaces
{
	public interface IPosGenerator
	{
		PlayerId Id { get; set; }

		PlayerPositions GetPositionsList ();
	}
}
