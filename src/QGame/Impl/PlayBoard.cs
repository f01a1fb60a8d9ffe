/*
 * Holds one 5×5 grid of byte marks with value equality, deep copying and a compact Int64 form.
 * Node packs two bits per cell, so a whole grid can be saved in one number and restored from it,
 * and that number also serves as the hash. ToString draws each cell byte as a character between
 * bars, one row per line.
 */
using System;
using System.Text;
using QGame.Const;


namespace QGame.Impl
{
    public class PlayBoard :
        IEquatable<PlayBoard>, ICloneable
    {
        public const int row_max = 5;
        public const int col_max = 5;


		#region Constructors
		public PlayBoard()
		{
			// The array must exist before Reset runs, because Reset only writes into cells and
			// does not allocate.
			layout = new byte[row_max,col_max];
            Reset();
		}

        public PlayBoard(PlayBoard b_)
        {
			// Cloning the array gives the copy its own cells, so later writes to either board
			// leave the other unchanged.
			layout = b_.layout.Clone() as byte[,];
        }
		#endregion

		#region Clone
		public virtual object Clone()
		{
			return new PlayBoard(this);
		}
		#endregion

		#region IEquatable
		public override bool Equals(object obj_)
		{
			if (object.ReferenceEquals(obj_, null)) { return false; }
			if (object.ReferenceEquals(this, obj_)) { return true; }
			if (GetType() != obj_.GetType()) { return false; }

			return Equals(obj_ as PlayBoard);
		}

		public bool Equals(PlayBoard that_)
		{
			if (object.ReferenceEquals(that_, null)) { return false; }

			bool bRes = true;

            // Testing bRes in the outer condition stops the row loop once the inner break has
            // found a differing cell.
            for (int i = 0; i < row_max && bRes; i++)
            {
                for (int j = 0; j < col_max; j++)
                {
                    if (layout[i, j] != that_.layout[i, j]) { bRes = false; break; }
                }
            }

			return bRes;
		}
		
		public override int GetHashCode()
		{
			// Boards that are Equals have identical cells and so the same Node, which keeps the
			// hash consistent with equality.
			return Node.GetHashCode();
		}
		#endregion
        
		public void Reset()
		{
			for  (int i = 0; i < row_max; i++)
			{
				for (int j = 0; j < col_max; j++ )
				{
					layout[i,j] = (byte)PlayerId.PLAYER_NONE; 
				}
			}
		}

        public byte this[int r_, int c_]
		{
            get { return layout[r_, c_]; }
            set { layout[r_, c_] = value; }
		}

        /// <summary>
        /// Packs the cells in row-major order: each cell shifts the accumulator left by two and ORs
        /// in its low two bits. Cell [0,0] ends up in bits 48–49 and [4,4] in bits 0–1, so the 25
        /// cells use 50 bits. Only those low two bits of each cell survive.
        /// </summary>
        public Int64 Node
        {
            get
            {
                Int64 qNode = 0;
                for (int i = 0; i < row_max; i++)
                {
                    for (int j = 0; j < col_max; j++)
                    {
                        qNode <<= 2;
                        qNode |= layout[i, j] & 3L;
                    }
                }

                return qNode;
            }

            set
            {
                Int64 qNode = value;
                
                byte bTmp;
                // Walking backwards from [4,4] reverses the getter's order, taking the lowest two
                // bits first. A nonzero pair b is written back as 96 | b and a zero pair as
                // PLAYER_NONE, so a cell is restored in that form rather than as its earlier byte.
                for (int i = row_max - 1; i >= 0; i--)
                {
                    for (int j = col_max - 1; j >= 0; j--)
                    {
                        bTmp = (byte)(qNode & 3);
                        layout[i, j] = (bTmp != 0) ? (byte)(96 | bTmp) : (byte)PlayerId.PLAYER_NONE;
                        qNode >>= 2;
                    }
                }
            }
        }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
            for (int i = 0; i < row_max; i++)
            {
                sb.Append('|');
                for (int j = 0; j < col_max; j++)
                {
                    sb.Append((char)layout[i,j]);
                    sb.Append('|');
                }
                sb.Append(Environment.NewLine);
            }

			return sb.ToString();
		}


        #region Fields
        private byte[,] layout;
		#endregion
	}
}
