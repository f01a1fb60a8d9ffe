using UnityEngine;
using Quixo.Controller;
using Quixo.Model;

namespace Quixo.View
{
	/// <summary>
	/// Draws over the single-player game: whose turn it is, the score, the level and the cube's
	/// result. GameControllerSinglePlayer sits on the same GameObject.
	/// </summary>
	public class InGameGuiSinglePlayer : InGameGui
	{
		private GameControllerSinglePlayer ctrl;

		void Start()
		{
			ctrl = GetComponent<GameControllerSinglePlayer>();
		}

		void OnGUI()
		{
			if (qController == null)
				return;

			Matrix4x4 oldMatrix = GUI.matrix;
			GUI.matrix = ScreenScale.guiMatrixOnScale();

			drawGame(ctrl.PlayScore, ctrl.isGameWinner(), ctrl.isGameLooser(), ctrl.isGameDeuce());
			GUI.Label(new Rect(0.025f * width, 0.175f * height, 0.4f * width, 0.075f * height), LevelMessages.getMsgWithNum(ctrl.Level));

			GUI.matrix = oldMatrix;
		}
	}
}
