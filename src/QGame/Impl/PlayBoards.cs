/*
 * Models six 5×5 layers that join at their borders, plus an active-layer index. Layers 0–3 form a
 * ring through their first and last columns: leaving layer 0 to the right enters layer 1, and so
 * on up to layer 3, which leads back to 0. Layers 4 and 5 attach to the top and bottom rows of
 * that ring. The four neighbour families share one mapping from a border cell and a depth to a
 * cell on the adjacent layer. The getPos… methods return that cell as a PlayerPosition, and the
 * getMark… and setMark… methods read or write it. Cell access, counts and Node snapshots all go
 * through the per-layer PlayBoard objects.
 */
using System;
using System.Linq;
using System.Text;

using QGame.Const;

namespace QGame.Impl
{
    public class PlayBoards :
       IEquatable<PlayBoards>, ICloneable
    {
        /// <summary>
        /// Every loop, hash and snapshot array in the class is sized by this count of six layers.
        /// </summary>
        public const int layer_max = 6;

        #region Constructors, COPY
        public PlayBoards()
		{
		    // Each layer gets its own empty board, so marks written to one layer never appear on
		    // another.
		    boards = new PlayBoard[layer_max];
            for (int i = 0; i < layer_max; i++)
            {
                boards[i] = new PlayBoard();
            }
                
        }

		public PlayBoards(PlayBoards b_)
		{
            // The active layer is copied as well, because Equals and GetHashCode both include it.
            active_layer = b_.active_layer;
            // Each face is cloned, so this copy's cells can change without affecting the source.
            boards = Array.ConvertAll(b_.boards, b => b.Clone() as PlayBoard);
		}

        public virtual object Clone()
        {
            return new PlayBoards(this);
        }
		#endregion
		
		#region IEquatable
		public override bool Equals(object obj_)
		{
			if (object.ReferenceEquals(obj_, null)) { return false; }
			if (object.ReferenceEquals(this, obj_)) { return true; }
			if (GetType() != obj_.GetType()) { return false; }

			return Equals(obj_ as PlayBoards);
		}

		public bool Equals(PlayBoards that_)
		{
			if (object.ReferenceEquals(that_, null)) { return false; }

            for (int i = 0; i < layer_max; i++)
            {
                if (!boards[i].Equals(that_.boards[i]))
                {
                    return false;
                }
            }

			// Identical cells are not enough: two sets whose layers match but whose active layers
			// differ compare unequal.
			return (active_layer == that_.active_layer);
		}
		
		public override int GetHashCode()
		{
			// Folds the six board hashes with a multiplier of 31, so the same boards in a
			// different layer order hash differently, and then XORs in active_layer. The layer_max
			// term is the same for every instance. Equal objects share all of these inputs, so
			// their hashes agree.
			return layer_max
				^ active_layer
				^ boards.Aggregate(0, (h, b) => h * 31 + b.GetHashCode());
		}
		#endregion
        
		public void Reset()
		{
            // Resetting also moves the active layer back to 0, in addition to clearing every cell.
            active_layer = 0;
            for (int i = 0; i < layer_max; i++)
            {
                boards[i].Reset();
            }
		}

		public int LayerMax
		{
			get { return layer_max; }
		}

        public int ActiveLayer
        {
            get { return active_layer; }
            set { active_layer = value; }
        }

        public PlayBoard getPlayBoardForLayer(int layer_)
        {
            return boards[layer_];
        }

        /// <summary>
        /// Scans all 150 cells (6 layers × 25) for bytes equal to the id's byte value. Passing
        /// PLAYER_NONE therefore counts the empty cells.
        /// </summary>
        public int GetPlayerIdCount(PlayerId id_)
        {
            byte bTmp = (byte)id_;
            int nCnt = 0;

            for (int layer = 0; layer < layer_max; layer++)
            {
                for (int r = 0; r < PlayBoard.row_max; r++)
                {
                    for (int c = 0; c < PlayBoard.col_max; c++)
                    {
                        if (getMarkFromBoards(layer, r, c) == bTmp)
                        {
                            nCnt++;
                        }
                    }
                }
            }

            return nCnt;
        }

        /// <summary>
        /// Counts every cell that is not PLAYER_NONE on all layers, giving a result from 0 to 150.
        /// </summary>
        public int GetBothPlayerIdsCount()
        {
            int nCnt = 0;

            for (int layer = 0; layer < layer_max; layer++)
            {
                for (int r = 0; r < PlayBoard.row_max; r++)
                {
                    for (int c = 0; c < PlayBoard.col_max; c++)
                    {
                        if (getMarkFromBoards(layer, r, c) != (byte)PlayerId.PLAYER_NONE)
                        {
                            nCnt++;
                        }
                    }
                }
            }

            return nCnt;
        }

        /// <summary>
        /// Counts occupied cells on one layer, giving 0 to 25. layer_ must be 0–5, otherwise the
        /// array index throws IndexOutOfRangeException.
        /// </summary>
        public int GetPlayerIdsCountOnLayer(int layer_)
        {
            int nCnt = 0;

            for (int r = 0; r < PlayBoard.row_max; r++)
            {
                for (int c = 0; c < PlayBoard.col_max; c++)
                {
                    if (getMarkFromBoards(layer_, r, c) != (byte)PlayerId.PLAYER_NONE)
                    {
                        nCnt++;
                    }
                }
            }

            return nCnt;
        }

        public byte getMarkFromBoards(int layer_, int r_, int c_)
        {
            return boards[layer_][r_, c_];
        }

        /// <summary>
        /// Writing a mark also makes its layer the active one. The neighbour setters below leave
        /// active_layer as it is.
        /// </summary>
        public void setMarkToBoards(int layer_, int r_, int c_, byte mark_)
        {
            boards[layer_][r_, c_] = mark_;
            active_layer = layer_;
        }

        /// <summary>
        /// Only cells in the first or last column have a row neighbour; any other column, or a row
        /// outside 0–4, yields null. deep_ counts from 1: depth 1 is the adjacent layer's border
        /// cell, and each further step moves one cell inward.
        /// </summary>
        public PlayerPosition getPosFromRowNeighbour(int layer_, int r_,
                                                     int c_, int deep_,
                                                     PlayerId id_)
        {
            if (c_ != 0 && c_ != (PlayBoard.col_max - 1))
            {
                return null;
            }
            if (r_ < 0 || r_ >= PlayBoard.row_max)
            {
                return null;
            }

            switch (layer_)
            {
                case 0:
                    if (c_ == 0)
                    {
                        // Example: layer 0, r_=2, c_=0, deep_=1 gives layer 3, row 2, col 4. With
                        // deep_=2 the column becomes 3, one step further in.
                        return new PlayerPosition(3, r_, PlayBoard.row_max - deep_, id_);
                    }
                    else
                    {
                        // Leaving through the last column enters the first column of layer 1. For
                        // instance, c_=4 and deep_=1 give (1, r_, 0).
                        return new PlayerPosition(1, r_, deep_ - 1, id_);
                    }
                case 1:
                    if (c_ == 0)
                    {
                        return new PlayerPosition(0, r_, PlayBoard.row_max - deep_, id_);
                    }
                    else
                    {
                        return new PlayerPosition(2, r_, deep_ - 1, id_);
                    }
                case 2:
                    if (c_ == 0)
                    {
                        return new PlayerPosition(1, r_, PlayBoard.row_max - deep_, id_);
                    }
                    else
                    {
                        return new PlayerPosition(3, r_, deep_ - 1, id_);
                    }
                case 3:
                    if (c_ == 0)
                    {
                        return new PlayerPosition(2, r_, PlayBoard.row_max - deep_, id_);
                    }
                    else
                    {
                        return new PlayerPosition(0, r_, deep_ - 1, id_);
                    }
                // Layers 4 and 5 meet rows of layers 3 and 1, so the source row becomes a column
                // index. Example: layer 4, r_=1, c_=0, deep_=1 gives layer 3, row 0, col 1.
                case 4:
                    if (c_ == 0)
                    {
                        return new PlayerPosition(3, deep_ - 1, r_, id_);
                    }
                    else
                    {
                        // On layer 1 the column is mirrored, so r_=1 maps to col 3.
                        return new PlayerPosition(1, deep_ - 1, PlayBoard.row_max - r_ - 1, id_);
                    }
                case 5:
                    if (c_ == 0)
                    {
                        // Layer 5 reaches into the last rows of layers 3 and 1, with layer 3's
                        // column mirrored. Example: r_=0, c_=0, deep_=1 gives (3, 4, 4).
                        return new PlayerPosition(3, PlayBoard.row_max - deep_,
                                                     PlayBoard.row_max - r_ - 1, id_);
                    }
                    else
                    {
                        return new PlayerPosition(1, PlayBoard.row_max - deep_, r_, id_);
                    }

                default:
                    return null;
            }

        }


        /// <summary>
        /// Only cells in the first or last row have a column neighbour; any other row, or a column
        /// outside 0–4, yields null. For layers 0–3, row 0 leads into layer 4 and the last row
        /// leads into layer 5.
        /// </summary>
        public PlayerPosition getPosFromColNeighbour(int layer_, int r_,
                                                     int c_, int deep_,
                                                     PlayerId id_)
        {
            if (r_ != 0 && r_ != (PlayBoard.row_max - 1))
            {
                return null;
            }
            if (c_ < 0 || c_ >= PlayBoard.col_max)
            {
                return null;
            }

            switch (layer_)
            {
                case 0:
                    if (r_ == 0)
                    {
                        // Example: layer 0, r_=0, c_=3, deep_=1 gives layer 4, row 4, col 3, which
                        // is the bottom row of layer 4 in the same column.
                        return new PlayerPosition(4, PlayBoard.row_max - deep_, c_, id_);
                    }
                    else
                    {
                        // The bottom row of layer 0 enters layer 5 at row deep_ - 1, keeping the
                        // same column.
                        return new PlayerPosition(5, deep_ - 1, c_, id_);
                    }
                case 1:
                    if (r_ == 0)
                    {
                        // Layer 1's top row meets a column of layer 4, so the source column
                        // becomes a mirrored row. Example: c_=0, deep_=1 gives (4, 4, 4).
                        return new PlayerPosition(4,
                                                  PlayBoard.row_max - c_ - 1,
                                                  PlayBoard.col_max - deep_, id_);
                    }
                    else
                    {
                        return new PlayerPosition(5, c_,
                                                     PlayBoard.col_max - deep_, id_);
                    }
                case 2:
                    if (r_ == 0)
                    {
                        return new PlayerPosition(4, deep_ - 1,
                                                    PlayBoard.row_max - c_ - 1, id_);
                    }
                    else
                    {
                        return new PlayerPosition(5, PlayBoard.col_max - deep_,
                                                     PlayBoard.row_max - c_ - 1, id_);
                    }
                case 3:
                    if (r_ == 0)
                    {
                        return new PlayerPosition(4, c_, deep_ - 1, id_);
                    }
                    else
                    {
                        return new PlayerPosition(5, PlayBoard.row_max - c_ - 1,
                                                     deep_ - 1, id_);
                    }

                case 4:
                    if (r_ == 0)
                    {
                        // Layer 4's top row leads into row deep_ - 1 of layer 2 with the column
                        // mirrored. Its bottom row enters layer 0 without mirroring: r_=4, c_=2,
                        // deep_=1 gives (0, 0, 2).
                        return new PlayerPosition(2, deep_ - 1,
                                                  PlayBoard.row_max - c_ - 1, id_);
                    }
                    else
                    {
                        return new PlayerPosition(0, deep_ - 1, c_, id_);
                    }
                case 5:
                    if (r_ == 0)
                    {
                        // Layer 5's top row meets layer 0's bottom row from below, hence row_max -
                        // deep_. Example: r_=0, c_=2, deep_=1 gives (0, 4, 2).
                        return new PlayerPosition(0, PlayBoard.row_max - deep_, c_, id_);
                    }
                    else
                    {
                        return new PlayerPosition(2, PlayBoard.row_max - deep_,
                                                     PlayBoard.row_max - c_ - 1, id_);
                    }
                default:
                    return null;
            }

        }

        /// <summary>
        /// Reads the cell that getPosFromRowNeighbour points to. A non-border column or an unknown
        /// layer returns PLAYER_NONE instead of null. r_ must be 0–4 and deep_ 1–5, otherwise the
        /// array access throws.
        /// </summary>
        public byte getMarkFromRowNeighbour(int layer_, int r_, int c_, int deep_)
        {
            if (c_ != 0 && c_ != (PlayBoard.col_max - 1))
            {
                return (byte)PlayerId.PLAYER_NONE;
            }

            switch (layer_)
            {
                case 0:
                    if (c_ == 0)
                    {
                        // Example: layer 0, r_=1, c_=0, deep_=2 reads layer 3 at [1,3].
                        return boards[3][r_, PlayBoard.col_max - deep_];
                    }
                    else
                    {
                        return boards[1][r_, deep_ - 1];
                    }
                case 1:
                    if (c_ == 0)
                    {
                        return boards[0][r_, PlayBoard.col_max - deep_];
                    }
                    else
                    {
                        return boards[2][r_, deep_ - 1];
                    }
                case 2:
                    if (c_ == 0)
                    {
                        return boards[1][r_, PlayBoard.col_max - deep_];
                    }
                    else
                    {
                        return boards[3][r_, deep_ - 1];
                    }
                case 3:
                    if (c_ == 0)
                    {
                        return boards[2][r_, PlayBoard.col_max - deep_];
                    }
                    else
                    {
                        return boards[0][r_, deep_ - 1];
                    }

                case 4:
                    if (c_ == 0)
                    {
                        return boards[3][deep_ - 1, r_];
                    }
                    else
                    {
                        return boards[1][deep_ - 1, PlayBoard.col_max - r_ - 1];
                    }
                case 5:
                    if (c_ == 0)
                    {
                        return boards[3][PlayBoard.col_max - deep_,
                                         PlayBoard.col_max - r_ - 1];
                    }
                    else
                    {
                        return boards[1][PlayBoard.col_max - deep_, r_];
                    }
                default:
                    return (byte)PlayerId.PLAYER_NONE;
            }
        }

        /// <summary>
        /// Reads the cell that getPosFromColNeighbour points to. A non-border row or an unknown
        /// layer returns PLAYER_NONE. c_ must be 0–4 and deep_ 1–5 so the indices stay inside the
        /// grid.
        /// </summary>
        public byte getMarkFromColNeighbour(int layer_, int r_, int c_, int deep_)
        {
            if (r_ != 0 && r_ != (PlayBoard.row_max - 1))
            {
                return (byte)PlayerId.PLAYER_NONE;
            }

            switch (layer_)
            {
                case 0:
                    if (r_ == 0)
                    {
                        return boards[4][PlayBoard.row_max - deep_, c_];
                    }
                    else
                    {
                        return boards[5][deep_ - 1, c_];
                    }
                case 1:
                    if (r_ == 0)
                    {
                        // Uses the same mirrored mapping as the position variant. Example: c_=1,
                        // deep_=1 reads layer 4 at [3,4].
                        return boards[4][PlayBoard.col_max - c_ - 1,
                                         PlayBoard.row_max - deep_];
                    }
                    else
                    {
                        return boards[5][c_, PlayBoard.row_max - deep_];
                    }
                case 2:
                    if (r_ == 0)
                    {
                        return boards[4][deep_ - 1, PlayBoard.col_max - c_ - 1];
                    }
                    else
                    {
                        return boards[5][PlayBoard.col_max - deep_,
                                         PlayBoard.row_max - c_ - 1];
                    }
                case 3:
                    if (r_ == 0)
                    {
                        return boards[4][c_, deep_ - 1];
                    }
                    else
                    {
                        return boards[5][PlayBoard.row_max - c_ - 1, deep_ - 1];
                    }

                case 4:
                    if (r_ == 0)
                    {
                        return boards[2][deep_ - 1, PlayBoard.col_max - c_ - 1];
                    }
                    else
                    {
                        return boards[0][deep_ - 1, c_];
                    }
                case 5:
                    if (r_ == 0)
                    {
                        return boards[0][PlayBoard.col_max - deep_, c_];
                    }
                    else
                    {
                        return boards[2][PlayBoard.col_max - deep_,
                                         PlayBoard.col_max - c_ - 1];
                    }
                default:
                    return (byte)PlayerId.PLAYER_NONE;
            }
        }

        /// <summary>
        /// Writes exactly the cell that getMarkFromRowNeighbour reads, so reading with the same
        /// arguments after a write returns mark_. A non-border column or an unknown layer changes
        /// nothing, and active_layer is left as it is.
        /// </summary>
        public void setMarkToRowNeighbour(int layer_, int r_, int c_,
                                          int deep_, byte mark_)
        {
            if (c_ != 0 && c_ != (PlayBoard.col_max - 1))
            {
                return;
            }

            switch (layer_)
            {
                case 0:
                    if (c_ == 0)
                    {
                        boards[3][r_, PlayBoard.col_max - deep_] = mark_;
                    }
                    else
                    {
                        boards[1][r_, deep_ - 1] = mark_;
                    }
                    // This break only leaves the switch; the default branch returns without
                    // writing anything.
                    break;
                case 1:
                    if (c_ == 0)
                    {
                        boards[0][r_, PlayBoard.col_max - deep_] = mark_;
                    }
                    else
                    {
                        boards[2][r_, deep_ - 1] = mark_;
                    }
                    break;
                case 2:
                    if (c_ == 0)
                    {
                        boards[1][r_, PlayBoard.col_max - deep_] = mark_;
                    }
                    else
                    {
                        boards[3][r_, deep_ - 1] = mark_;
                    }
                    break;
                case 3:
                    if (c_ == 0)
                    {
                        boards[2][r_, PlayBoard.col_max - deep_] = mark_;
                    }
                    else
                    {
                        boards[0][r_, deep_ - 1] = mark_;
                    }
                    break;

                case 4:
                    if (c_ == 0)
                    {
                        boards[3][deep_ - 1, r_] = mark_;
                    }
                    else
                    {
                        boards[1][deep_ - 1, PlayBoard.col_max - r_ - 1] = mark_;
                    }
                    break;
                case 5:
                    if (c_ == 0)
                    {
                        boards[3][PlayBoard.col_max - deep_,
                                         PlayBoard.col_max - r_ - 1] = mark_;
                    }
                    else
                    {
                        boards[1][PlayBoard.col_max - deep_, r_] = mark_;
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Writes exactly the cell that getMarkFromColNeighbour reads. A non-border row or an
        /// unknown layer leaves every cell unchanged, and active_layer stays as it is.
        /// </summary>
        public void setMarkToColNeighbour(int layer_, int r_, int c_,
                                          int deep_, byte mark_)
        {
            if (r_ != 0 && r_ != (PlayBoard.row_max - 1))
            {
                return;
            }

            switch (layer_)
            {
                case 0:
                    if (r_ == 0)
                    {
                        boards[4][PlayBoard.row_max - deep_, c_] = mark_;
                    }
                    else
                    {
                        boards[5][deep_ - 1, c_] = mark_;
                    }
                    break;
                case 1:
                    if (r_ == 0)
                    {
                        boards[4][PlayBoard.col_max - c_ - 1,
                                  PlayBoard.row_max - deep_] = mark_;
                    }
                    else
                    {
                        boards[5][c_, PlayBoard.row_max - deep_] = mark_;
                    }
                    break;
                case 2:
                    if (r_ == 0)
                    {
                        boards[4][deep_ - 1, PlayBoard.col_max - c_ - 1] = mark_;
                    }
                    else
                    {
                        boards[5][PlayBoard.col_max - deep_,
                                  PlayBoard.row_max - c_ - 1] = mark_;
                    }
                    break;
                case 3:
                    if (r_ == 0)
                    {
                        boards[4][c_, deep_ - 1] = mark_;
                    }
                    else
                    {
                        boards[5][PlayBoard.row_max - c_ - 1, deep_ - 1] = mark_;
                    }
                    break;

                // Layer 4's top row writes into layer 2 with the column mirrored. Its bottom row
                // writes into layer 0 in the same column at depth row deep_ - 1.
                case 4:
                    if (r_ == 0)
                    {
                        boards[2][deep_ - 1, PlayBoard.col_max - c_ - 1] = mark_;
                    }
                    else
                    {
                        boards[0][deep_ - 1, c_] = mark_;
                    }
                    break;
                case 5:
                    if (r_ == 0)
                    {
                        boards[0][PlayBoard.col_max - deep_, c_] = mark_;
                    }
                    else
                    {
                        boards[2][PlayBoard.col_max - deep_,
                                  PlayBoard.col_max - c_ - 1] = mark_;
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Captures all six layers as packed Node values, with entry i holding layer i.
        /// active_layer is not part of the snapshot.
        /// </summary>
        public Int64[] getNodes()
        {
            Int64[] nodes = new Int64[layer_max];
            for (int i = 0; i < layer_max; i++)
            {
                nodes[i] = boards[i].Node;
            }
            return nodes;
        }

        /// <summary>
        /// nodes_ needs at least six entries. Each board is rebuilt through the Node setter, so
        /// cells come back in that setter's form, and active_layer keeps its current value.
        /// </summary>
        public void setNodes(Int64[] nodes_)
        {
            for (int i = 0; i < layer_max; i++)
            {
                boards[i].Node = nodes_[i];
            }
        }

        /// <summary>
        /// Prints a "Layer: i" header for each layer, followed by that layer's grid.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < layer_max; i++)
            {
                sb.AppendFormat("Layer: {0}", i);
                sb.Append(Environment.NewLine);
                sb.Append(boards[i].ToString());
            }

            return sb.ToString();

        }

		#region Fields
        /// <summary>
        /// Holds the layer last written through setMarkToBoards or set directly. It counts toward
        /// equality and the hash.
        /// </summary>
        private int active_layer;
        /// <summary>
        /// One PlayBoard per layer, indexed 0–5. Only the constructors assign this array.
        /// </summary>
        PlayBoard[] boards = null;
		#endregion
	}
}
