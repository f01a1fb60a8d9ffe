using UnityEngine;
using System.Collections;
using SimpleJSON;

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
