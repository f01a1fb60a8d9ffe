/*
 * Checks whether a PlayerPosition is a legal place on the board. The two public checks share one
 * routine. IsValidPosition also requires the cell to be unmarked. IsValidUsedPosition skips that
 * occupancy test. Both reject positions that are out of range, that lie on a corner stone, or that
 * sit on a disallowed edge of layers 1 and 3.
 */
using Quixo.Controller;
using Quixo.Model;
using UnityEngine;

namespace QGame.Impl
{
    public class Rule : QGame.Interfaces.IRule
    {
        private Interfaces.IBoard board;

        public Rule(Interfaces.IBoard board_)
        {
            this.board = board_;
        }

        public bool IsValidPosition(PlayerPosition pos_)
        {
            return this.applicateRule(pos_, false);
        }

        public bool IsValidUsedPosition(PlayerPosition pos_)
        {
            return this.applicateRule(pos_, true);
        }

        private bool applicateRule(PlayerPosition pos_, bool is_used_)
        {
            if (pos_ == null)
                return false;

            Const.PlayerId state = Const.PlayerId.PLAYER_NONE;
            // The board is read only for the unused check. With is_used_ true, state stays
            // PLAYER_NONE and occupancy is ignored.
            if (!is_used_)
            {
                state = this.board.MarkOnPoz(pos_.Layer, pos_.Row, pos_.Col);
            }

            bool ret = (pos_.Row >= 0) && (pos_.Row < this.board.RowSize)
                && (pos_.Col >= 0) && (pos_.Col < this.board.ColSize)     
                && (pos_.Layer >= 0) && (pos_.Layer < PlayBoards.layer_max)
                && (!this.isCornerPosition(pos_));

            // Layers 0 and 2 accept any cell that passed the range test. Layers 1 and 3 accept a
            // cell that PlayerPosition.IsEdge reports as an edge only when its column is neither
            // the first nor the last. Any layer accepts a cell that is not an edge.
            return ret && (is_used_ || (state == Const.PlayerId.PLAYER_NONE)) && 
                ((pos_.Layer == 0) || (pos_.Layer == 2) || 
                ((pos_.Layer == 1) && (pos_.Col > 0) && (pos_.Col < this.board.ColSize  - 1))
                || ((pos_.Layer == 3) && (pos_.Col > 0) && (pos_.Col < this.board.ColSize  - 1))
                || !PlayerPosition.IsEdge(pos_.Row, pos_.Col));
        }


 
        /// <summary>
        /// Converts board coordinates to stone space through LayerTransformer and asks Factory
        /// whether that spot is a corner stone. The int casts truncate the vector components.
        /// </summary>
        private bool isCornerPosition(PlayerPosition pos_)
        {
            Vector3 v = LayerTransformer.calculateStonePosition(new PlayCubePosition(pos_.Row, pos_.Col,
                 pos_.Layer));

            return Factory.isCornerStonePos((int)v.x, (int)v.y, (int)v.z);
        }
    }
}
