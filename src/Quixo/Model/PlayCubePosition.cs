/*
 * Face-local cube position: a row and column within a layer, all public and zero by default.
 */
using UnityEngine;
using QGame.Const;

namespace Quixo.Model
{
	public class PlayCubePosition
	{
		public PlayCubePosition ()
		{
			row = 0;
			column = 0;
			layer = 0;
		}

		/// <summary>
		/// Arguments map to row, column and layer in that order.
		/// </summary>
		public PlayCubePosition (int x, int y, int lay)
		{
			row = x;
			column = y;
			layer = lay;
		}

		public int row;
		public int column;
		public int layer;
	}
}
