/*
 * Human-versus-robot logic contract: Init sets robot level and starting player, GetRobotNextStep
 * yields the robot's move, PlayWithPosition applies one, and queries report turn, cells and
 * outcome.
 */
using QGame.Const;
using QGame.Impl;

namespace Quixo.Model
{
	public interface IGamePlayerVersusRobotLogic
	{
		PlayerId Player { get; }

		PlayerId Robot { get; }

		void Init (LevelAI robot_level_, PlayerId who_starts_);

		PlayerPosition GetRobotNextStep ();

		bool PlayWithPosition (PlayerPosition next_);

		PlayerId NextToGo ();

		PlayerId GetIdFromBoard (int l_, int r_, int c_);

		bool IsGameOver ();

		bool IsPlayerWinner ();

		bool IsRobotWinner ();

		bool IsDeuce ();

		PlayerPositions GetWinnerPositions ();
	}
}
