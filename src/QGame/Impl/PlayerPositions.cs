/*
 * An ordered, growable list of PlayerPosition references with adding, removal, lookup, bonity
 * sorting and deduplication. Lookup and removal rely on PlayerPosition.Equals, which ignores
 * bonity. Sorting relies on CompareTo, which looks only at bonity.
 */
using System;
using System.Collections.Generic;
using System.Text;

using QGame.Const;

namespace QGame.Impl
{
    public class PlayerPositions : ICloneable
    {
        #region Constructors, COPY
        public PlayerPositions()
		{
            positions = new List<PlayerPosition>();
		}

        public PlayerPositions(PlayerPositions b_)
		{
			positions = new List<PlayerPosition>();

            foreach (PlayerPosition p in b_.positions)
            {
                // The copy has its own list but holds the same PlayerPosition objects, so editing
                // a position through one list shows in the other. CopyFromPosAt returns an
                // independent clone instead.
                positions.Add(p);
            }
		}

        public virtual object Clone()
        {
			return new PlayerPositions(this);
        }
        #endregion

        public void AddPosition(PlayerPosition p_) { positions.Add(p_); }

        /// <summary>
        /// Removes only the first entry with equal layer, row, col and mark, whatever its bonity.
        /// </summary>
        public void RemovePosition(PlayerPosition p_) { positions.Remove(p_); }

        public void RemoveAll() { positions.Clear(); }

        public int Count { get { return positions.Count; } }

        public bool IsPosition(PlayerPosition p_) { return positions.Contains(p_); }

        public PlayerPosition PosAt(int index_) { return positions[index_]; }

        public PlayerPosition CopyFromPosAt(int index_) { return (positions[index_].Clone() as PlayerPosition); }

        public void SortAscForBonity()
        {
            // Sorts ascending by bonity through PlayerPosition.CompareTo.
            positions.Sort();
        }

        public void SortDescForBonity()
        {
            IComparer<PlayerPosition> rc = new myReverserClass();
            // The reverser swaps its arguments, which puts the highest bonity first.
            positions.Sort(rc);
        }

        public PlayerPositions GetUniqueList()
        {
            // Keeps one entry per layer, row, col and mark. When entries differ only in bonity,
            // the first one added is kept. The result follows the set's enumeration order rather
            // than the original order.
            HashSet<PlayerPosition> tmpPos = new HashSet<PlayerPosition>(positions);
            PlayerPositions resPos = new PlayerPositions();

            foreach (PlayerPosition pp in tmpPos)
            {
                resPos.AddPosition(pp);
            }

            return resPos;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Positions list:");
            foreach (PlayerPosition pp in positions)
            {
                sb.AppendLine(pp.ToString());
            }
            return sb.ToString();
        }

        #region Fields
        
		List<PlayerPosition> positions = null;
		#endregion


        public class myReverserClass : IComparer<PlayerPosition>
        {
            /// <summary>
            /// Calls CompareTo with the arguments swapped, which reverses the bonity order.
            /// </summary>
            int IComparer<PlayerPosition>.Compare(PlayerPosition x_, PlayerPosition y_)
            {
                return y_.CompareTo(x_);
            }
        }
	}
}
