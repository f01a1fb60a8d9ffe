/*
 * Match setups, named by who plays each side, human or robot.
 */
namespace QGame.Const
{
	public enum GameToPlay
	{
		GAME_NONE,
		GAME_PLAYER_VERSUS_PLAYER,
		GAME_PLAYER_VERSUS_ROBOT,
		GAME_ROBOT_VERSUS_PLAYER,
		GAME_ROBOT_VERSUS_ROBOT
	}
}
