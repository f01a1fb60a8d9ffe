/*
 * Produces candidate moves for the player in Id; each candidate is a PlayerPosition that
 * Rule.IsValidPosition accepts for the board given at construction. GetNearPositions widens its
 * search in stages: first around the given cell, then the whole layer, then cells reached from
 * that layer's border into neighbouring layers, then the opposite layer. It stops as soon as the
 * count passes the limit. Cross-layer cells come from the PlayBoards neighbour mappings, and the
 * occupancy test comes from its per-layer count.
 */
using QGame.Const;

using QGame.Interfaces;

namespace QGame.Impl
{
    public class PlayerPosGenerator : IPosGenerator
    {
        public PlayerPosGenerator(IBoard board_)
        {
            // Id starts as PLAYER_NONE, so positions generated before it is set carry that mark.
            id = PlayerId.PLAYER_NONE;
            rmax = board_.RowSize;
            cmax = board_.ColSize;
            rule = new Rule(board_);
            desks = board_.Desks;
        }

        public virtual PlayerId Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Concatenates the per-layer lists in layer order 0–5.
        /// </summary>
        public virtual PlayerPositions GetPositionsList()
        {
            PlayerPositions pp = new PlayerPositions();

            for (int layer = 0; layer < PlayBoards.layer_max; layer++)
            {
                PlayerPositions ppp = GetPositionsListForLayer(layer);
                for (int i = 0; i < ppp.Count; i++)
                {
                    pp.AddPosition(ppp.PosAt(i));
                }
            }

            return pp;
        }

        /// <summary>
        /// Scans the rmax × cmax cells of one layer in row-major order, keeping each position the
        /// rule accepts.
        /// </summary>
        public PlayerPositions GetPositionsListForLayer(int layer_)
        {
            PlayerPositions pp = new PlayerPositions();
            PlayerPosition p;

            for (int r = 0; r < rmax; r++)
            {
                for (int c = 0; c < cmax; c++)
                {
                    p = new PlayerPosition(layer_, r, c, id);
                    if (rule.IsValidPosition(p)) { pp.AddPosition(p); }
                }
            }

            return pp;
        }

        /// <summary>
        /// Maps index 0–15 clockwise around the border, starting at (0,0). Indices 0–4 run along
        /// the top row, 5–8 go down the last column to (4,4), 9–12 return along the bottom row to
        /// (4,0), and 13–15 climb the first column to (1,0). Example: index 10 gives row 4, col 2.
        /// An index of 16 or more returns the default position at layer 0, cell (0,0).
        /// </summary>
        public PlayerPosition GetEdgePosAt(int layer_, int index_)
        {
            if (index_ >= MAX_EDGE_POS_CNT)
            {
                return new PlayerPosition();
            }

            int r = (index_ < 5) ? 0 : (index_ < 9) ? index_ - 5 + 1 : (index_ < 13) ? 4 : (MAX_EDGE_POS_CNT - index_);
            int c = (index_ < 5) ? index_ : (index_ < 9) ? 4 : (index_ < 13) ? (13 - index_ - 1) : 0;

            return new PlayerPosition(layer_, r, c, PlayerId.PLAYER_NONE);
        }

        /// <summary>
        /// Every stage returns once nCnt exceeds nMaxCnt, so a result that hits the limit holds
        /// nMaxCnt + 1 positions. Example: with max_cnt_ = 8 the ninth accepted position ends the
        /// search.
        /// </summary>
        public PlayerPositions GetNearPositions(PlayerPosition from_, int max_cnt_)
        {
            PlayerPositions pp = new PlayerPositions();
            int nCnt = 0;
            int nLayer = from_.Layer, nMaxCnt = max_cnt_;
            int nStartR = (from_.Row > 0) ? (from_.Row - 1) : 0;
            int nStartC = (from_.Col > 0) ? (from_.Col - 1) : 0;
            // The local search runs only while fewer than five cells on the start layer are
            // occupied, which is what 25 - nDepth > 20 tests.
            int nDepth = desks.GetPlayerIdsCountOnLayer(nLayer);

            if ((25 - nDepth) > 20)
            {
                // The cap of 8 applies only once this branch is entered, but it then also holds
                // for the later stages.
                if (nMaxCnt > 8) { nMaxCnt = 8; }

                PlayerPosition p;

                // Pass 0 checks the 3×3 window around from_, clipped at the grid; pass 1 checks
                // the depth-1 neighbour cells on adjacent layers for each window cell. Example:
                // from_ at (4,4) covers rows 3–4 and cols 3–4.
                for (int nDeep = 0; nDeep < 2; nDeep++)
                {
                    for (int rr = nStartR; rr < nStartR + 3 && rr < PlayBoard.row_max; rr++)
                    {
                        for (int cc = nStartC; cc < nStartC + 3 && cc < PlayBoard.col_max; cc++)
                        {
                            if (nDeep == 0)
                            {
                                p = new PlayerPosition(nLayer, rr, cc, id);
                                if (rule.IsValidPosition(p))
                                {
                                    pp.AddPosition(p);
                                    nCnt++;
                                    if (nCnt > nMaxCnt) { return pp; }
                                }
                            }
                            else
                            {
                                p = desks.getPosFromRowNeighbour(nLayer, rr, cc, nDeep, id);
                                if (rule.IsValidPosition(p))
                                {
                                    pp.AddPosition(p);
                                    nCnt++;
                                    if (nCnt > nMaxCnt) { return pp; }
                                }

                                p = desks.getPosFromColNeighbour(nLayer, rr, cc, nDeep, id);
                                if (rule.IsValidPosition(p))
                                {
                                    pp.AddPosition(p);
                                    nCnt++;
                                    if (nCnt > nMaxCnt) { return pp; }
                                }
                            }

                        } // c-loop
                    } // r-loop
                } // nDeep-loop

                // Any local find is returned even when it falls below the limit; only an empty
                // result moves on to the wider stages.
                if (nCnt > 0) { return pp; }
            }


            // pp is empty on every path that reaches this point, so the stages below start from a
            // count of zero.
            PlayerPositions tmp_pp = GetPositionsListForLayer(nLayer);
            for (int i = 0; i < tmp_pp.Count; i++)
            {
                pp.AddPosition(tmp_pp.PosAt(i));
                nCnt++;
                if (nCnt > nMaxCnt) { return pp; }
            }


            // 4 sides, edges of the cube on layer nLayer
            for (int deep = 1; deep <= PlayBoard.col_max; deep++)
            {
                // For each depth 1–5 and each of the 16 border cells, the row neighbour is tried
                // first. The column neighbour is tried only when the row one is rejected. Top and
                // bottom cells that are not corners map to a cell only through the column lookup.
                for (int i = 0; i < MAX_EDGE_POS_CNT; i++)
                {
                    PlayerPosition pp0 = GetEdgePosAt(nLayer, i);
                    PlayerPosition pp1 = desks.getPosFromRowNeighbour(nLayer, pp0.Row, pp0.Col, deep, id);
                    if (rule.IsValidPosition(pp1))
                    {
                        pp.AddPosition(pp1);
                        nCnt++;
                        if (nCnt > nMaxCnt) { return pp; }
                    }
                    else
                    {
                        PlayerPosition pp2 = desks.getPosFromColNeighbour(nLayer, pp0.Row, pp0.Col, deep, id);
                        if (rule.IsValidPosition(pp2))
                        {
                            pp.AddPosition(pp2);
                            nCnt++;
                            if (nCnt > nMaxCnt) { return pp; }
                        }
                    }

                }
            }

            // The last stage falls back to every accepted cell on the layer opposite the start
            // layer.
            tmp_pp = GetPositionsListForLayer(GetOppositeLayer(nLayer));

            for (int i = 0; i < tmp_pp.Count; i++)
            {
                pp.AddPosition(tmp_pp.PosAt(i));
                nCnt++;
                if (nCnt > nMaxCnt) { return pp; }
            }


            return pp;
        }

        /// <summary>
        /// Pairs layers across the ring (0↔2, 1↔3) and pairs 4↔5; any other value gives 0.
        /// </summary>
        private int GetOppositeLayer(int layer_)
        {
            int nRes = 0;

            switch (layer_)
            {
                case 0: nRes = 2; break;
                case 1: nRes = 3; break;
                case 2: nRes = 0; break;
                case 3: nRes = 1; break;
                case 4: nRes = 5; break;
                case 5: nRes = 4; break;

                default: nRes = 0; break;
            }

            return nRes;
        }

        /// <summary>
        /// A 5×5 grid has 4×5 − 4 = 16 border cells, which GetEdgePosAt enumerates.
        /// </summary>
        public const int MAX_EDGE_POS_CNT = 16;

        protected PlayerId id;

        protected int rmax;

        protected int cmax;

        protected Rule rule;

        protected PlayBoards desks;
    }
}
