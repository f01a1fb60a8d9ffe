using UnityEngine;
using Quixo.Controller;
using Quixo.Model;

namespace Quixo.View
{
	/// <summary>
	/// Draws over the duel in reference units: whose turn it is, the score, the rival, a notice while
	/// the rival is away or an invitation is new, and the cube's result. Nothing while the menu shows,
	/// when qController is null. GameControllerMultiPlayer sits on the same GameObject.
	/// </summary>
	public class InGameGuiMultiPlayer : MonoBehaviour
	{
		public Cube3dController qController;

		private GameControllerMultiPlayer ctrl;

		private float width = ScreenScale.originalWidth;
		private float height = ScreenScale.originalHeight;

		void Start()
		{
			ctrl = GetComponent<GameControllerMultiPlayer>();
		}

		void OnGUI()
		{
			if (qController == null || ctrl.showChat)
				return;

			Matrix4x4 oldMatrix = GUI.matrix;
			GUI.matrix = ScreenScale.guiMatrixOnScale();

			GUI.Label(new Rect(0.025f * width, 0.025f * height, 0.4f * width, 0.075f * height), "Turn: " + qController.getCurrentPlayer().playerName);
			GUI.Label(new Rect(0.025f * width, 0.1f * height, 0.4f * width, 0.075f * height),
				string.Format("Win {0} : {1} Lost", ctrl.PlayScore.Win, ctrl.PlayScore.Lost));
			GUI.Label(new Rect(0.025f * width, 0.175f * height, 0.4f * width, 0.075f * height), "Rival: " + ctrl.secondPlayerName);

			if (ctrl.isOppositePlayerDisconnected())
			{
				GUI.Label(new Rect(0.3f * width, 0.8f * height, 0.4f * width, 0.075f * height), "Rival disconnected");
			}
			if (ctrl.notifyInvitation())
			{
				if (GUI.Button(new Rect(0.3f * width, 0.1f * height, 0.4f * width, 0.075f * height), "New invitation received"))
				{
					ctrl.playerHasBeenNotified();
				}
			}
			if (ctrl.isGameFinished())
			{
				string result = ctrl.isGameWinner() ? "You won!" : ctrl.isGameLooser() ? "You lost!" : "Draw!";
				GUI.Label(new Rect(0.4f * width, 0.025f * height, 0.2f * width, 0.075f * height), result);
			}

			GUI.matrix = oldMatrix;
		}
	}
}
