using UnityEngine;
using Quixo.Controller;
using Quixo.Model;

namespace Quixo.View
{
	/// <summary>
	/// Draws over the single-player game in reference units: whose turn it is, the score, the level
	/// and, once the cube is over, its result. GameControllerSinglePlayer sits on the same GameObject.
	/// </summary>
	public class InGameGuiSinglePlayer : MonoBehaviour
	{
		public Cube3dController qController;

		private GameControllerSinglePlayer ctrl;

		private float width = ScreenScale.originalWidth;
		private float height = ScreenScale.originalHeight;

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

			GUI.Label(new Rect(0.025f * width, 0.025f * height, 0.4f * width, 0.075f * height), "Turn: " + qController.getCurrentPlayer().playerName);
			GUI.Label(new Rect(0.025f * width, 0.1f * height, 0.4f * width, 0.075f * height),
				string.Format("Win {0} : {1} Lost", ctrl.PlayScore.Win, ctrl.PlayScore.Lost));
			GUI.Label(new Rect(0.025f * width, 0.175f * height, 0.4f * width, 0.075f * height), LevelMessages.getMsgWithNum(ctrl.Level));

			if (ctrl.isGameFinished())
			{
				string result = ctrl.isGameWinner() ? "You won!" : ctrl.isGameLooser() ? "You lost!" : "Draw!";
				GUI.Label(new Rect(0.4f * width, 0.025f * height, 0.2f * width, 0.075f * height), result);
			}

			GUI.matrix = oldMatrix;
		}
	}
}
