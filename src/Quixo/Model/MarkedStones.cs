/*
 * Plain data holder grouping a base stone, a marked flag and an untyped list of marked stones.
 */
using UnityEngine;
using System.Collections;

namespace Quixo.Model
{
	public class MarkedStones
	{
		public MarkedStones ()
		{
		}

		public bool isMarked;
		public Stone baseStone;
		public ArrayList markedStones = new ArrayList();
	}
}
