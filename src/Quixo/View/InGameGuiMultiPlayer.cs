using UnityEngine;
using Quixo.Controller;

namespace Quixo.View
{
	/// <summary>
	/// Draws over the duel: whose turn it is, the score, the rival, a notice while the rival is away or
	/// an invitation is new, and the cube's result. Nothing while the menu or the chat shows, when
	/// qController is null. GameControllerMultiPlayer sits on the same GameObject.
	/// </summary>
	public class InGameGuiMultiPlayer : InGameGui
	{
		private GameControllerMultiPlayer ctrl;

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

			drawGame(ctrl.PlayScore, ctrl.isGameWinner(), ctrl.isGameLooser(), ctrl.isGameDeuce());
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

			GUI.matrix = oldMatrix;
		}
	}
}
