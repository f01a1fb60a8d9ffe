/*
 * Describes a move or candidate: a layer, row and column with the player mark, plus a bonity score
 * used for ranking. Equality and hashing use only location and mark, while ordering uses only
 * bonity. As a result, sorts rank by score and hash sets deduplicate by place. ToString and
 * FromString convert to and from a text form with 1-based coordinates.
 */
using System;
using System.Text;

using QGame.Const;

namespace QGame.Impl
{
    public class PlayerPosition :
        IEquatable<PlayerPosition>, IComparable<PlayerPosition>, ICloneable
    {
        #region Constructors, COPY
        /// <summary>
        /// The default position is layer 0, cell (0,0), with no player and bonity 0.
        /// </summary>
        public PlayerPosition()
		{
            row = 0;
            col = 0;
            layer = 0;
            mark = PlayerId.PLAYER_NONE;
            bonity = 0;
		}

        public PlayerPosition(int layer_, int row_, int col_, PlayerId mark_)
		{
            row = row_;
            col = col_;
            layer = layer_;
            mark = mark_;
            bonity = 0;
		}

        public PlayerPosition(PlayerPosition b_)
		{
            row = b_.row;
            col = b_.col;
            mark = b_.mark;
            bonity = b_.bonity;
            layer = b_.layer;
        }

        public virtual object Clone()
        {
            // Copies row, col, layer, mark and bonity into a new object.
            return MemberwiseClone();
        }
        #endregion

        #region IEquatable
        public override bool Equals(object obj_)
		{
			if (object.ReferenceEquals(obj_, null)) { return false; }
			if (object.ReferenceEquals(this, obj_)) { return true; }
			if (GetType() != obj_.GetType()) { return false; }

			return Equals(obj_ as PlayerPosition);
		}

		public bool Equals(PlayerPosition that_)
		{
			if (object.ReferenceEquals(that_, null)) { return false; }

            // bonity is left out, so List.Contains, List.Remove and HashSet treat positions that
            // differ only in score as the same.
            return (row == that_.row && col == that_.col &&
                    layer == that_.layer && mark == that_.mark);
		}
		
		public override int GetHashCode()
		{
			// XOR lets different positions share a hash. For example, layer 0 row 1 col 2 and
			// layer 0 row 2 col 1 collide. This affects only how entries spread in a hash set, not
			// which entries count as equal.
			return row
				^ col
                ^ layer
                ^ (int)mark;
		}
	    #endregion

        #region IComparable
        public int CompareTo(PlayerPosition that_)
        {
            if (object.ReferenceEquals(that_, null))
            {
                throw new ArgumentException("Compared object is null");
            }
			// Ranks by bonity alone, so two different cells with equal scores compare as 0. A null
			// argument throws ArgumentException.
			return (bonity == that_.bonity) ? 0 : (bonity < that_.bonity) ? -1 : 1;
        }
        #endregion
        
        public int Row
		{
			get { return row; }
			set { row = value;}
		}

		public int Col
		{
			get { return col; }
			set { col = value;}
		}

        public int Layer
        {
			get { return layer; }
			set { layer = value; }
        }

        public PlayerId Mark
		{
			get { return mark; }
			set { mark = value; }
		}

        public int Bonity
		{
			get { return bonity; }
			set { bonity = value; }
		}

        /// <summary>
        /// Example: layer 0, row 2, col 1, player A, bonity 7 gives "Player A, layer: 1, row: 3,
        /// col: 2, bonity: 7. ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Player ");
            sb.Append((mark == PlayerId.PLAYER_A) ? "A" : (mark == PlayerId.PLAYER_B) ? "B" : "NONE");
            sb.Append(", layer: ");
            sb.AppendFormat("{0}", layer + 1);
            sb.Append(", row: ");
            sb.AppendFormat("{0}", row + 1);
            sb.Append(", col: ");
            sb.AppendFormat("{0}", col + 1);
            sb.Append(", bonity: ");
            sb.AppendFormat("{0}. ", bonity);
            return sb.ToString();
        }

        /// <summary>
        /// Fields are reset first, so any part missing from s keeps its default. Splitting the
        /// ToString output on ',' and '.' yields parts such as " layer: 1", each starting with a
        /// space that the fixed offsets below expect. A non-numeric value makes Convert.ToInt32
        /// throw FormatException.
        /// </summary>
        public void FromString(string s)
        {
            row = 0;
            col = 0;
            layer = 0;
            mark = PlayerId.PLAYER_NONE;
            bonity = 0;
            
            string[] parts = s.Split(',', '.', '\0');
            foreach (string part in parts)
            {
                if (part.Contains("Player A"))
                {
                    mark = PlayerId.PLAYER_A;
                }
                else if (part.Contains("Player B"))
                {
                    mark = PlayerId.PLAYER_B;
                }
                else if (part.Contains(" layer: "))
                {
                    // " layer: " is 8 characters long, so the number starts at index 8.
                    // Subtracting 1 restores the 0-based layer, so " layer: 2" gives layer 1.
                    layer = Convert.ToInt32(part.Substring(8, part.Length - 8)) - 1;
                }
                else if (part.Contains(" row: "))
                {
                    row = Convert.ToInt32(part.Substring(6, part.Length - 6)) - 1;
                }
                else if (part.Contains(" col: "))
                {
                    col = Convert.ToInt32(part.Substring(6, part.Length - 6)) - 1;
                }
                else if (part.Contains(" bonity: "))
                {
                    // " bonity: " is 9 characters long; bonity is stored exactly as printed, with
                    // no offset.
                    bonity = Convert.ToInt32(part.Substring(9, part.Length - 9));
                }
            }
        }

        /// <summary>
        /// True only for in-range cells on the border. For example, (0,3) and (2,4) are true, while
        /// (2,2) and (5,0) are false.
        /// </summary>
        public static bool IsEdge(int row_, int col_)
        {
            return ((row_ >= 0 && row_ < PlayBoard.row_max) && (col_ >= 0 && col_ < PlayBoard.col_max) &&
                                     ((row_ == 0 || row_ == (PlayBoard.row_max - 1)) ||
                                      (col_ == 0 || col_ == (PlayBoard.col_max - 1))));
        }

        public static bool IsCorner(int row_, int col_)
        {
            // No range check is needed, because each test compares against an exact border index.
            return ((row_ == 0 && col_ == 0) ||
                    (row_ == 0 && col_ == (PlayBoard.col_max - 1)) ||
                    (row_ == (PlayBoard.row_max - 1) && col_ == 0) ||
                    (row_ == (PlayBoard.row_max - 1) && col_ == (PlayBoard.col_max - 1)));
        }

        public static PlayerId OppositePlayer(PlayerId id_)
        {
            // Any value other than PLAYER_A, including PLAYER_NONE, maps to PLAYER_A.
            return (id_ == PlayerId.PLAYER_A) ? PlayerId.PLAYER_B : PlayerId.PLAYER_A;
        }

        #region Fields
		private int row;
		private int col;
		private int layer;
		private PlayerId mark;
        private int bonity;
		#endregion
	}
}
