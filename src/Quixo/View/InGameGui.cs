using UnityEngine;
using Quixo.Controller;
using Quixo.Model;

namespace Quixo.View
{
	/// <summary>
	/// What both in-game views draw over the cube in reference units: whose turn it is, the score and,
	/// once the cube is over, its result. The controller sets qController when the game starts.
	/// </summary>
	public abstract class InGameGui : MonoBehaviour
	{
		public Cube3dController qController;

		protected float width = ScreenScale.originalWidth;
		protected float height = ScreenScale.originalHeight;

		/// <summary>
		/// Each of the three results holds only once the cube is over.
		/// </summary>
		protected void drawGame(PlayerScore score, bool isWinner, bool isLooser, bool isDeuce)
		{
			GUI.Label(new Rect(0.025f * width, 0.025f * height, 0.4f * width, 0.075f * height), "Turn: " + qController.getCurrentPlayer().playerName);
			GUI.Label(new Rect(0.025f * width, 0.1f * height, 0.4f * width, 0.075f * height),
				string.Format("Win {0} : {1} Lost", score.Win, score.Lost));
			if (isWinner || isLooser || isDeuce)
			{
				string result = isWinner ? "You won!" : isLooser ? "You lost!" : "Draw!";
				GUI.Label(new Rect(0.4f * width, 0.025f * height, 0.2f * width, 0.075f * height), result);
			}
		}
	}
}
