/*
 * Like IRobot, except that the caller can also set Id.
 */
using QGame.Const;
using QGame.Impl;

namespace QGame.Interfaces
{
	public interface IRobotAppl
	{
		PlayerId Id { get; set; }

		PlayerPosition PlayerMove (PlayerPosition last_);
	}
}
