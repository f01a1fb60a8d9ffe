/*
 * Robot contract: given the last position, PlayerMove returns the robot's next move.
 */
using QGame.Const;
using QGame.Impl;

namespace QGame.Interfaces
{
	public interface IRobot
	{
		PlayerId Id { get; }

		PlayerPosition PlayerMove (PlayerPosition lastPos_);
	}
}
