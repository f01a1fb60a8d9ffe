/*
 * States of the game controller, covering reset, player and robot moves, pauses, rotations and
 * game end.
 */
namespace Quixo.Controller
{
	public enum ControlState
	{
		INIT,
		RESET_GAME,
		PLAYER_MOVE_SELECT,
		PLAYER_MOVE,
		ROBOT_MOVE_PAUSE,
		ROBOT_MOVE,
		FINISHED_CUBE,
		FINISHED_CUBE_PAUSE,
		ROTATION_TO_LAYER,
		ROTATION_TO_STONE,
		FINISHED_GAME,
		IDLE
	}
}
