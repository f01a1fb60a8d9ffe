/*
 * Maps between 3D stone positions on a cube with coordinates 0 to 4 and face-local row, column and
 * layer positions, with layers 0 to 5 for the six faces. The two calculate methods are inverses
 * for points on a face, with some axes flipped as 4 minus a coordinate. A point on an edge lies on
 * two faces, and the order of the checks decides which one it gets.
 */
using System;
using UnityEngine;

using QGame.Const;

namespace Quixo.Model
{
	public class LayerTransformer
	{
		public LayerTransformer()
		{
		}

		/// <summary>
		/// Checks faces in the order z=0, z=4, y=4, y=0, x=0, and anything else becomes layer 5
		/// without checking x. Example: (3, 4, 2) has y = 4, so it becomes layer 1, row 3, column
		/// 2. Coordinates are rounded with Math.Round, which rounds .5 to even.
		/// </summary>
		public static PlayCubePosition calculatePlayCubePosition(Vector3 stonePosition)
		{
						if (stonePosition.z == 0f) {
								return (new PlayCubePosition (System.Convert.ToInt32 (Math.Round (stonePosition.x)), System.Convert.ToInt32 (Math.Round (stonePosition.y)), 0));
						}
						if (stonePosition.z == 4f) {
								return (new PlayCubePosition (System.Convert.ToInt32 (Math.Round (stonePosition.x)), (4 - System.Convert.ToInt32 (Math.Round (stonePosition.y))), 2));
						}
						if (stonePosition.y == 4f) {
								return (new PlayCubePosition (System.Convert.ToInt32 (Math.Round (stonePosition.x)), System.Convert.ToInt32 (Math.Round (stonePosition.z)), 1));
						}
						if (stonePosition.y == 0f) {
								return (new PlayCubePosition (System.Convert.ToInt32 (Math.Round (stonePosition.x)), (4 - System.Convert.ToInt32 (Math.Round (stonePosition.z))), 3));
						}
						if (stonePosition.x == 0f) {
								return (new PlayCubePosition ((4 - System.Convert.ToInt32 (Math.Round (stonePosition.z))), System.Convert.ToInt32 (Math.Round (stonePosition.y)), 4));
						}
						return (new PlayCubePosition (System.Convert.ToInt32 (Math.Round (stonePosition.z)), System.Convert.ToInt32 (Math.Round (stonePosition.y)), 5));
		}

		/// <summary>
		/// Any layer outside 0 to 5 falls back to the layer 0 mapping.
		/// </summary>
		public static Vector3 calculateStonePosition(PlayCubePosition cubePos)
		{
						switch (cubePos.layer) {
						case 0:
								return (new Vector3 (cubePos.row, cubePos.column, 0f));
						case 1:
								return (new Vector3 (cubePos.row, 4f, cubePos.column));
						case 2:
								return (new Vector3 (cubePos.row, 4 - cubePos.column, 4f));
						case 3:
								return (new Vector3 (cubePos.row, 0f, 4 - cubePos.column));
						case 4:
								return (new Vector3 (0f, cubePos.column, 4 - cubePos.row));
						case 5:
								return (new Vector3 (4f, cubePos.column, cubePos.row));
						}
						return (new Vector3 (cubePos.row, cubePos.column, 0f));
		}

		/// <summary>
		/// Uses exact float comparison, so positions must hold exact whole values. Returns the
		/// first shared face in the order z=0, y=4, z=4, y=0, x=0, x=4. layer stays 0 when false.
		/// </summary>
		public static bool areStonesOnSameLayer (Vector3 stoneA, Vector3 stoneB, out int layer)
		{
						layer = 0;
						
						if (stoneA.z == 0f && stoneB.z == 0f) {
								layer = 0;
								return true;
						}

						if (stoneA.y == 4f && stoneB.y == 4f) {
								layer = 1;
								return true;
						}
			
						if (stoneA.z == 4f && stoneB.z == 4f) {
								layer = 2;
								return true;
						}
			
						if (stoneA.y == 0f && stoneB.y == 0f) {
								layer = 3;
								return true;
						}
			
						if (stoneA.x == 0f && stoneB.x == 0f) {
								layer = 4;
								return true;
						}
			
						if (stoneA.x == 4f && stoneB.x == 4f) {
								layer = 5;
								return true;
						}

						return false;
		}
	}
}
