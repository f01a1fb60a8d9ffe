/*
 * Picks the AI player's next move with an alpha-beta search over its own CubeBoard, which it keeps
 * in step with the game. FindPosition applies the opponent's last move, then scores each candidate
 * near that move from PlayerPosGenerator. Each candidate is placed, searched with the opponent to
 * move and removed again; the best is then placed and returned. alphaBeta alternates players on
 * the same board, clearing every trial mark afterwards. It scores leaves as the AI's OverallRate
 * minus the opponent's. The level sets both the search depth and how many candidates are tried per
 * node.
 */
using QGame.Const;
using QGame.Impl;
using QGame.Interfaces;

namespace QGame.Impl
{
	public class GameAlphaBetaAI : IGameAI
	{	
		//! Current level of game
		private LevelAI level;
		
		//! Current player
		private PlayerId id;
		
		//! Current board
		private CubeBoard board;
		
		//! Current player position
		private PlayerPosition playerPos;
		
		//! Genertor of player positions
		private PlayerPosGenerator gener;
		
		//! AI heuristic
		private GameHeuristic heuristic;
		
		//! Adaptable factor for search depth in adaptible mode
		private int adaptable_factor;
		
		//! Usability for adaptable mode  
		bool is_adaptible;
		
		/// <summary>
		/// Starts at beginner level with no player id. The generator is bound to this instance's
		/// own board.
		/// </summary>
		public GameAlphaBetaAI() {
			this.level = LevelAI.AI_BEGINNER;
			this.id = PlayerId.PLAYER_NONE;
			this.board = new CubeBoard();
			this.gener = new PlayerPosGenerator(this.board);
			this.heuristic = new GameHeuristic();
			this.adaptable_factor = 0;
			this.is_adaptible = false;
		}

		/// <summary>
		/// Must run before FindPosition, since until then id is PLAYER_NONE.
		/// </summary>
		public virtual void Init(PlayerId id_,LevelAI level_) 
		{
			this.board.Reset();
			this.id = id_;
			this.level = level_;
		}

		public virtual PlayerPosition FindPosition(PlayerPosition lastPos_) 
		{
			// playerPos stays the opponent's last real move and anchors candidate generation at
			// every search depth. The move is added only if its cell is still empty here.
			this.playerPos = lastPos_;
			this.board.AddNextPosition(this.playerPos);
		
			PlayerPositions positions = null;
			this.gener.Id = this.id; 
			positions = this.gener.GetNearPositions(this.playerPos,this.getMaxUsedPosCount());
			
			int score;
			for(int i = 0; i < positions.Count; i++) {
				this.board.AddNextPosition(positions.PosAt(i));
				// The candidate is already placed, so the search starts with the opponent to move.
				score = this.alphaBeta(PlayerPosition.OppositePlayer(this.id),this.getActiveMaxDepth(),int.MinValue,int.MaxValue);
				positions.PosAt(i).Bonity = score;
				this.board.RemovePosition(positions.PosAt(i));
			    // A forced win ends the loop, and candidates not yet tried keep their earlier
			    // Bonity.
			    if(this.touchedToWin(score)) 
				    break;
			}
			
			PlayerPosition resultPos = new PlayerPosition();
			positions.SortDescForBonity();
			
			// With no candidates the result is a new PlayerPosition.
			if(positions.Count > 0) {
				resultPos = positions.PosAt(0);
			}
			
			// The chosen reply goes onto the internal board, so the next FindPosition sees it.
			this.board.AddNextPosition(resultPos);
			
			return resultPos.Clone() as PlayerPosition;
		}
		
		public virtual void ActivateHeuristic() 
		{
			this.heuristic.Activate();
		}
		
		public virtual void DeactivateHeuristic() 
		{
			this.heuristic.Deactivate();
		}
		
		public virtual PlayerId Id { get { return this.id; } }
	
		/// <summary>
		/// Finished positions score RATE_INF, -RATE_INF or RATE_DRAW from the AI's side, checked
		/// before depth. At depth 0 the score is the AI's OverallRate minus the opponent's, passed
		/// through heuristicApplication, which returns the rate unchanged. Maximising turns use
		/// AddNextPosition and minimising turns use NextPlayNodes. Both add only to empty cells,
		/// and RemovePosition clears the cell after each trial.
		/// </summary>
		protected int alphaBeta(PlayerId currentPlayer_,int depth_,int alpha_,int beta_) 
		{
			if(this.board.IsAiFinished()) {
					if (this.board.IsAiPlayerWinner(this.id))
						return (int)GameConst.RATE_INF;
					if (this.board.IsAiPlayerWinner(PlayerPosition.OppositePlayer(this.id)))
						return -(int)GameConst.RATE_INF;
					if (this.board.IsAiDeuce())
						return (int)GameConst.RATE_DRAW;
			} 
			if (depth_ <= 0)
				return this.heuristicApplication(currentPlayer_,this.board.Rate(this.id).OverallRate,this.board.Desks) - this.heuristicApplication(currentPlayer_,this.board.Rate(PlayerPosition.OppositePlayer(this.id)).OverallRate,this.board.Desks);
				
            this.gener.Id = currentPlayer_;
			PlayerPositions positions = this.gener.GetNearPositions(this.playerPos,this.getMaxUsedPosCount());
			int score;
			
			if (currentPlayer_ == this.id) {
				for(int i = 0; i < positions.Count; i++) {
					this.board.AddNextPosition(positions.PosAt(i));
					score = this.alphaBeta(PlayerPosition.OppositePlayer(currentPlayer_),depth_ - 1,alpha_,beta_);
					this.board.RemovePosition(positions.PosAt(i));
					if (score > alpha_)
						alpha_ = score;
					// Cut-off: the minimising level above already holds a reply worth no more than
					// alpha_.
					if (alpha_ >= beta_)
						break;
				}
				return alpha_;
			} else {
				for(int i = 0; i < positions.Count; i++) {
					this.board.NextPlayNodes(positions.PosAt(i));
					score = this.alphaBeta(PlayerPosition.OppositePlayer(currentPlayer_),depth_ - 1,alpha_, beta_);
					this.board.RemovePosition(positions.PosAt(i));
					if (score < beta_)
						beta_ = score;
					if (alpha_ >= beta_)
						break;
				}
				return beta_;
			}
            
		}
		
		/// <summary>
		/// Beginner gets depth 0, so each candidate is judged on its own resulting board. Every
		/// other level allows one opponent reply.
		/// </summary>
		protected int getActiveMaxDepth()
		{
			int max_depth_ = 0;
			switch(this.level) 
			{
				case LevelAI.AI_BEGINNER      : max_depth_ = 0;
										 break;
				case LevelAI.AI_INTERMEDIATE  : max_depth_ = 1;
										 break;
				case LevelAI.AI_EXPERIENCED   : max_depth_ = 1;
										 break;
				case LevelAI.AI_ADVANCED      : max_depth_ = 1;
										 break;
				case LevelAI.AI_STRONG        : max_depth_ = 1;
										 break;
				default : max_depth_ = 1;
										 break;
			}
			return max_depth_ - this.adaptable_factor;
		}
	
		protected int heuristicApplication(PlayerId id_,int overall_rate_,PlayBoards boards_) {
			return overall_rate_;
		}
		
		protected int getBonityRange(int bonity_)
		{
			return 1;
		}
		
        protected  bool touchedToWin(int score_) 
        {
             	return score_ >= (int)GameConst.RATE_INF;
        } 
		
		protected void resetAdaptableFactor()
		{
			this.adaptable_factor = 0;
			this.is_adaptible = false;
		}
		
		protected void setAdaptableFactor()
		{
			this.adaptable_factor = 0;
			this.is_adaptible = false;
			int max_depth =  this.getActiveMaxDepth();
			if(max_depth > 1) {
				this.adaptable_factor = max_depth - 1;
				this.is_adaptible = true;
			}
		}
		
		/// <summary>
		/// Steps the factor down by one toward 0 and reports whether it is still above 0. For
		/// example, 2 gives 1 and true, and 1 gives 0 and false.
		/// </summary>
		protected bool reduceAdaptableFactor()
		{
			if(this.adaptable_factor > 0) {
				this.adaptable_factor--;
				if(this.adaptable_factor == 0)
					this.is_adaptible = false;
				else
					this.is_adaptible = true;
			}
			return this.is_adaptible;
		}
		
		protected bool usedAdaptableFactor() 
		{
			return this.is_adaptible;
		}
		
		/// <summary>
		/// Caps the candidates per node by level: 4 for intermediate, 5 for beginner, up to 11 for
		/// strong, and 8 for any other level.
		/// </summary>
		protected int getMaxUsedPosCount()
		{
			int max_size = 12;
			
			switch(this.level) 
			{
				case LevelAI.AI_BEGINNER      : max_size = 5;
										        break;
				case LevelAI.AI_INTERMEDIATE  : max_size = 4;
										        break;
				case LevelAI.AI_EXPERIENCED   : max_size = 6;
										        break;
				case LevelAI.AI_ADVANCED      : max_size = 7;
										        break;
				case LevelAI.AI_STRONG        : max_size = 11;
										        break;
				default : max_size = 8;
										        break;
			}
			return max_size;
		}
	}		
}
