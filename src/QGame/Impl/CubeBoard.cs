/*
 * Keeps a three-dimensional board of 5x5 layers and scores it for two players by counting straight
 * runs of their marks. Moves enter through AddNextPosition or NextPlayNodes, which write a mark
 * only into an empty cell and drop cached results. Moves leave through RemovePosition.
 * EvaluateRates stores each player's counts of runs of length 4, 3 and 2 in that player's
 * PlayerRate. IsFinished and the IsAi methods store the count of winning runs under size 5 and
 * decide the game from it. IsFinished caches that count and gathers the winning cells, while the
 * IsAi variants recount on every call and collect no cells.
 */
using System;

using QGame.Const;
using QGame.Interfaces;

namespace QGame.Impl
{
	public class CubeBoard : IBoard
	{
		//! Container of three dimensional board for players and the markers
		private PlayBoards desks;
		
		//! Object for evaluate boards
		private Rule ruler;
		
		//! Rate for the Player A
		private PlayerRate rate_player_A;
		
		//! Rate for the Player B
		private PlayerRate rate_player_B;

		private bool is_rated;	
		/// <summary>
		/// True once IsFinished has counted winning runs for the current boards. resetRates clears
		/// it, so the next IsFinished call counts again.
		/// </summary>
		private bool is_rated_win;
		
		/// <summary>
		/// Cells of runs that reach five marks during IsFinished's count. It is emptied before each
		/// such count and by resetRates.
		/// </summary>
		private PlayerPositions winnerMarks;

		private PlayerPosGenerator posGenerator;
		
		public CubeBoard() 
		{
			this.is_rated = false;
			this.is_rated_win =  false;
			this.desks = new PlayBoards();
			this.ruler = new Rule(this);
			this.rate_player_A = new PlayerRate(PlayerId.PLAYER_A,5);
			this.rate_player_B = new PlayerRate(PlayerId.PLAYER_B,5);
			this.winnerMarks = new PlayerPositions();
			this.posGenerator = new PlayerPosGenerator(this);
		}
		
		/// <summary>
		/// Keeps the result of pboards_.Clone() rather than pboards_ itself.
		/// </summary>
		public CubeBoard(PlayBoards pboards_) 
		{	
			this.is_rated = false;
			this.is_rated_win =  false;
			this.desks = (PlayBoards)pboards_.Clone();
			this.ruler = new Rule(this);
			this.rate_player_A = new PlayerRate(PlayerId.PLAYER_A,5);
			this.rate_player_B = new PlayerRate(PlayerId.PLAYER_B,5);
			this.winnerMarks = new PlayerPositions();
			this.posGenerator = new PlayerPosGenerator(this);
		}
		
		/// <summary>
		/// Swaps in a clone of pboards_ and drops the cached win count and winner cells. Counts
		/// already held by the PlayerRate objects stay until the next evaluation overwrites them.
		/// </summary>
		public virtual void SetUp(PlayBoards pboards_) 
		{
			this.desks =  (PlayBoards)pboards_.Clone();
			resetRates();
		}

		/// <summary>
		/// Empties the boards through PlayBoards.Reset and drops cached results.
		/// </summary>
		public virtual void Reset() 
		{
			this.desks.Reset();
			resetRates();
		}

		public virtual void ResetRates() {
			resetRates();
		}

		/// <summary>
		/// Does the same work as Reset.
		/// </summary>
		public virtual void Continue() 
		{
			this.desks.Reset();
			resetRates();
		}

		/// <summary>
		/// Returns false and leaves the board unchanged when the cell already holds a mark of
		/// either player.
		/// </summary>
		public virtual bool AddNextPosition(PlayerPosition pos_)
		{
		   return addNextToBoards(pos_,this.desks);
		}
		
		/// <summary>
		/// A null position is ignored. The cell is cleared whoever holds it. resetRates is not
		/// called here, so is_rated_win and winnerMarks keep their values.
		/// </summary>
		public virtual void RemovePosition(PlayerPosition pos_) 
		{
			if(pos_ == null) return;
			RemoveMarkOnPoz(pos_.Layer,pos_.Row,pos_.Col);
		}
		
		/// <summary>
		/// Recounts runs of length 4, 3 and 2 for both players on desks. The size-5 entry is
		/// written only by IsFinished and IsAiFinished.
		/// </summary>
		public virtual void EvaluateRates() 
		{
			this.resetRates();
			this.countEntites();
		}
		
		/// <summary>
		/// The size-5 counts are computed only while is_rated_win is false, so repeated calls on an
		/// unchanged board reuse them. The game ends when both players' marks together reach
		/// MAX_STONES_CNT, or when either player has at least one winning run.
		/// </summary>
		public virtual bool IsFinished() 
		{
			int size = 5;
			if(!this.is_rated_win) {
				 // Winner cells are cleared first, so winnerMarks ends up holding only the cells
				 // this count finds.
				 this.removeWinnerMarks();
				 PlayBoards boards = this.CopyPlayBoards();
				 this.rate_player_A.SetEntites(size,this.countWinEntites(PlayerId.PLAYER_A,boards));
				 this.rate_player_B.SetEntites(size,this.countWinEntites(PlayerId.PLAYER_B,boards));
				 this.is_rated_win = true;
			}
			return (GetBothPlayerIdsCount() == (int)GameConst.MAX_STONES_CNT) || (this.rate_player_A.RateForEntiteWithSize(size)  > 0) || (this.rate_player_B.RateForEntiteWithSize(size) > 0) ;
		}

		/// <summary>
		/// Any id other than PLAYER_A takes the PLAYER_B branch. A player wins only with strictly
		/// more winning runs than the other. For example, one run each on a finished board makes
		/// neither player a winner, and IsDeuce returns true.
		/// </summary>
		public virtual bool IsPlayerWinner(PlayerId id_) 
		{
			int size = 5;
			return  this.IsFinished() && (id_ == PlayerId.PLAYER_A ? this.rate_player_A.RateForEntiteWithSize(size) > this.rate_player_B.RateForEntiteWithSize(size) : this.rate_player_B.RateForEntiteWithSize(size) > this.rate_player_A.RateForEntiteWithSize(size));
		}

		/// <summary>
		/// Also true when the board fills with no winning run for either side, since both counts
		/// are then 0.
		/// </summary>
		public virtual bool IsDeuce() 
		{
			int size = 5;
			return this.IsFinished() && (this.rate_player_A.RateForEntiteWithSize(size) == this.rate_player_B.RateForEntiteWithSize(size));
		}
		
		/// <summary>
		/// Recounts on desks at every call with count_wins_ false, so is_rated_win and winnerMarks
		/// are neither read nor changed. The answer therefore follows each trial move placed and
		/// removed by a search.
		/// </summary>
		public virtual bool IsAiFinished() 
		{
			int size = 5;
			 this.rate_player_A.SetEntites(size,this.countAiWinEntites(PlayerId.PLAYER_A,this.desks));
			 this.rate_player_B.SetEntites(size,this.countAiWinEntites(PlayerId.PLAYER_B,this.desks));
			 return (GetBothPlayerIdsCount() == (int)GameConst.MAX_STONES_CNT) || (this.rate_player_A.RateForEntiteWithSize(size)  > 0) || (this.rate_player_B.RateForEntiteWithSize(size) > 0) ;
		}

		public virtual bool IsAiPlayerWinner(PlayerId id_) 
		{
			int size = 5;
			return  this.IsAiFinished() && (id_ == PlayerId.PLAYER_A ? this.rate_player_A.RateForEntiteWithSize(size) > this.rate_player_B.RateForEntiteWithSize(size) : this.rate_player_B.RateForEntiteWithSize(size) > this.rate_player_A.RateForEntiteWithSize(size));
		}
		
		public virtual bool IsAiDeuce() 
		{
			int size = 5;
			return this.IsAiFinished() && (this.rate_player_A.RateForEntiteWithSize(size) == this.rate_player_B.RateForEntiteWithSize(size));
		}
		
		/// <summary>
		/// The recount runs resetRates first, so is_rated_win and winnerMarks are cleared as a side
		/// effect and the next IsFinished counts again.
		/// </summary>
		public virtual PlayerRate Rate(PlayerId id_) 
		{
			this.EvaluateRates();
			return id_ == PlayerId.PLAYER_A ? (PlayerRate)this.rate_player_A.Clone() : (PlayerRate)this.rate_player_B.Clone();
		}

		public virtual PlayerRate CopyRate(PlayerId id_) {
			return this.Rate(id_).Clone() as PlayerRate;
		}
		
		public virtual PlayerId MarkOnPoz(int layer_index_, int r_index_, int c_index_) 
		{
			return (PlayerId)desks.getMarkFromBoards(layer_index_,r_index_,c_index_);
		}
		
		public virtual void RemoveMarkOnPoz(int layer_index_, int r_index_, int c_index_) 
		{
			desks.setMarkToBoards(layer_index_,r_index_,c_index_,(byte)PlayerId.PLAYER_NONE);
		}
		
		public virtual PlayBoards CopyPlayBoards() 
		{
			return this.desks.Clone() as PlayBoards;
		}

		/// <summary>
		/// Adds the mark only if the cell is empty, as AddNextPosition does, but discards that
		/// result and returns the node array of desks.
		/// </summary>
		public virtual long[] NextPlayNodes(PlayerPosition next_) 
		{
			addNextToBoards(next_,desks);
			return desks.getNodes();
		}
		
		public int GetPlayerIdCount(PlayerId id_) {
			return this.desks.GetPlayerIdCount(id_);
		}
		
		public int GetBothPlayerIdsCount() {
			return this.desks.GetBothPlayerIdsCount();
		}
		
		public override string ToString() 
		{
			return desks.ToString();
		}
		
		//! Get the play`s boards
		public virtual PlayBoards Desks { get { return this.desks; } }

		//! 3D row size
		public virtual int RowSize { get { return PlayBoard.row_max; } }

		//! 3D col size
		public virtual int ColSize { get { return PlayBoard.col_max; } }

		//! Get the nodes`s of boards
		public virtual long[] Nodes { get { return desks.getNodes(); } set { desks.setNodes(value); } }
		
		//! Winner positions present for the winner cube chain
		public PlayerPositions GetWinnerPositions() { return this.winnerMarks.GetUniqueList(); }
		
		/// <summary>
		/// Writes the mark byte without looking at the cell, so callers check occupancy first.
		/// resetRates follows so the next IsFinished recounts.
		/// </summary>
		private void addMarkToBoards(PlayerPosition pos_,PlayBoards boards_) 
		{
			boards_.setMarkToBoards(pos_.Layer,pos_.Row,pos_.Col,(byte)pos_.Mark);
			resetRates();
			
		}
		
		/// <summary>
		/// Occupancy is read through MarkOnPoz, which looks at desks. Both callers pass desks as
		/// boards_.
		/// </summary>
		private bool addNextToBoards(PlayerPosition pos_,PlayBoards boards_) 
		{
			PlayerId id_ = MarkOnPoz(pos_.Layer,pos_.Row,pos_.Col);
			
			if(id_ == PlayerId.PLAYER_NONE) {
				addMarkToBoards(pos_,boards_);
				return true;
			}
			
			return false;
		}
		
		private int countCubes(PlayerId id_)
		{
			return this.desks.GetPlayerIdCount(id_);
		}
		
		/// <summary>
		/// Fills sizes 4, 3 and 2 for each player without collecting winner cells.
		/// </summary>
		private void countEntites() 
		{
			this.rate_player_A.SetEntites(4,this.countEntites(PlayerId.PLAYER_A,4,this.desks,false));
			this.rate_player_B.SetEntites(4,this.countEntites(PlayerId.PLAYER_B,4,this.desks,false));
			
			this.rate_player_A.SetEntites(3,this.countEntites(PlayerId.PLAYER_A,3,this.desks,false));
			this.rate_player_B.SetEntites(3,this.countEntites(PlayerId.PLAYER_B,3,this.desks,false));

			this.rate_player_A.SetEntites(2,this.countEntites(PlayerId.PLAYER_A,2,this.desks,false));
			this.rate_player_B.SetEntites(2,this.countEntites(PlayerId.PLAYER_B,2,this.desks,false));
		}
		
		/// <summary>
		/// Sums runs over the rows and then the columns of every layer. count_wins_ decides whether
		/// cells of five-mark runs go into winnerMarks.
		/// </summary>
		private int countEntites(PlayerId id_,int size_,PlayBoards boards_,bool count_wins_) 
		{
			int entite_cnt = 0;
			
			for(int i = 0 ; i < PlayBoards.layer_max ; i++) {
				entite_cnt += this.countRowEntites(id_,size_,boards_,i,count_wins_);
			}
			
			for(int i = 0 ; i < PlayBoards.layer_max ; i++) {
				entite_cnt += this.countColumnEntites(id_,size_,boards_,i,count_wins_);
			}
			return entite_cnt;
		}
		
		
		/// <summary>
		/// Same walk as countEntites with count_wins_ true. The run length comes from
		/// rate_player_A.EntiteMaxSize and is used for both players.
		/// </summary>
		private int countWinEntites(PlayerId id_,PlayBoards boards_) 
		{
			int entite_cnt = 0;
			int size_ = this.rate_player_A.EntiteMaxSize;
			
			for(int i = 0 ; i < PlayBoards.layer_max ; i++) {
				entite_cnt += this.countRowEntites(id_,size_,boards_,i,true);
			}
			
			for(int i = 0 ; i < PlayBoards.layer_max ; i++) {
				entite_cnt += this.countColumnEntites(id_,size_,boards_,i,true);
			}
			return entite_cnt;
		}

		/// <summary>
		/// Same walk with count_wins_ false, so winnerMarks is left alone.
		/// </summary>
		private int countAiWinEntites(PlayerId id_,PlayBoards boards_) 
		{
			int entite_cnt = 0;
			int size_ = this.rate_player_A.EntiteMaxSize;
			
			for(int i = 0 ; i < PlayBoards.layer_max ; i++) {
				entite_cnt += this.countRowEntites(id_,size_,boards_,i,false);
			}
			
			for(int i = 0 ; i < PlayBoards.layer_max ; i++) {
				entite_cnt += this.countColumnEntites(id_,size_,boards_,i,false);
			}
			return entite_cnt;
		}
		
		/// <summary>
		/// Each of the five rows of one layer is read as a line of up to 11 cells. First come the
		/// cells from getMarkFromRowNeighbour at distances 3, 2, 1 from column 0, then the five row
		/// cells, then distances 1, 2, 3 from column 4. Rows 0 and 4 use only the distance-1
		/// neighbour on each side. Cells failing ruler.IsValidUsedPosition are skipped. rule_cnt is
		/// the length of the current run of id_'s marks.
		/// </summary>
		private int countRowEntites(PlayerId id_,int size_,PlayBoards boards_,int layer_,bool count_wins_)
		{
			PlayBoard brd = boards_.getPlayBoardForLayer(layer_);
			byte cnt_ =  (byte)id_;
			
			// Number of neighbour cells read beyond each end of a row.
			int neig_size = 3;
			int entite_cnt = 0;
			int rule_cnt = 0;
			
			// until_end is true only right after the run reaches exactly size_. front_way turns
			// false at an empty cell directly after such a run, and back_way at any other empty
			// cell. Each false flag counts as one open end.
			bool until_end = false;
			bool front_way = true;
			bool back_way = true;
			// Holds the current run's cells when count_wins_ is set and size_ is 5, ready to copy
			// into winnerMarks once the run reaches five.
			PlayerPositions wins = new PlayerPositions();
			
			for(int r = 0 ; r < 5 ; r++) {
				rule_cnt = 0;
				until_end = false;
				front_way = true;
				back_way  = true;
				if(count_wins_ && size_ == 5)
					wins.RemoveAll();
				
				for(int i = 0 ; i < (5+2*neig_size); i++) {
					//front side
					if(i < neig_size) {
						//start and end of row
						if((r == 0 || r == 4) && i < (neig_size-1) ) 
							continue;
						// i 0, 1, 2 maps to distance 3, 2, 1 from column 0.
						if(this.ruler.IsValidUsedPosition(boards_.getPosFromRowNeighbour(layer_,r,0,(neig_size-i),PlayerId.PLAYER_NONE))) {
							byte br_id = boards_.getMarkFromRowNeighbour(layer_,r,0,(neig_size-i));
							if(br_id ==  cnt_) {
								rule_cnt++;
								if(count_wins_ && size_ == 5)
									wins.AddPosition(boards_.getPosFromRowNeighbour(layer_,r,0,(neig_size-i),(PlayerId)cnt_));
							}
							else {
								// Any non-matching cell ends the run and drops its collected
								// cells. An empty cell also records an open end.
								rule_cnt = 0;
								wins.RemoveAll();
								if(br_id == (byte)PlayerId.PLAYER_NONE)
								{
									if(until_end)
										front_way = false;
									else
										back_way = false;
								}
							}
						}
					}
					//back side
					else if(i >= (5+neig_size)) {
						// Rows 0 and 4 keep only i 8, the distance-1 neighbour after column 4.
						if((r == 0 || r == 4) && i > (5+neig_size)) 
							continue;
						// i 8, 9, 10 maps to distance 1, 2, 3 from column 4.
						if(this.ruler.IsValidUsedPosition(boards_.getPosFromRowNeighbour(layer_,r,4,(i-5-neig_size+1),PlayerId.PLAYER_NONE))) {
							byte br_id = boards_.getMarkFromRowNeighbour(layer_,r,4,(i-5-neig_size+1));
							if(br_id ==  cnt_) {
								rule_cnt++;
								if(count_wins_ && size_ == 5)
									wins.AddPosition(boards_.getPosFromRowNeighbour(layer_,r,4,(i-5-neig_size+1),(PlayerId)cnt_));
							}
							else {
								rule_cnt = 0;
								wins.RemoveAll();
								if(br_id == (byte)PlayerId.PLAYER_NONE) 
								{
									if(until_end)
										front_way = false;
									else
										back_way = false;
							}
							}
						}
						else continue;
					}
					else  {
						// Row cells are i 3 to 7, which is columns 0 to 4.
						if(!this.ruler.IsValidUsedPosition(new PlayerPosition(layer_,r,(i-neig_size),PlayerId.PLAYER_NONE))) {
							continue;
						}
						byte br_id = brd[r,i-neig_size];
						if(br_id == cnt_) {
							rule_cnt++;
							if(count_wins_ && size_ == 5)
								wins.AddPosition(new PlayerPosition(layer_,r,(i-neig_size),(PlayerId)br_id));
						}
						else {
							rule_cnt = 0;
							wins.RemoveAll();
							if(br_id == (byte)PlayerId.PLAYER_NONE)
							{
								if(until_end)
									front_way = false;
								else
									back_way = false;
							}
						}
					}
					// A run of exactly size_ has just been broken, so add 1 if either end is open
					// and 1 more if both are. Worked case, size_ 3 on row 0: empty, A, A, A,
					// empty, B, B. The first empty sets back_way false, the third A sets
					// until_end, and the next empty sets front_way false, so the row adds 2.
					if(until_end && rule_cnt == 0) {
						if(!front_way || !back_way)
							entite_cnt++;
						if(!front_way && !back_way)
							entite_cnt++;
						
						// The flags shift for the next run on the same line. back_way goes back to
						// true, meaning no empty cell seen yet.
						front_way = back_way;
						back_way = true;
						
					}
					
					// until_end holds only for the step where the run equals size_. One more
					// matching cell makes the run longer, and it is not counted here.
					if(rule_cnt == size_)
						until_end = true;
					else 
						until_end = false;
				
					// A run that reaches five adds 1 whatever size_ is. For size_ 5 this replaces
					// the open-end count, because until_end is cleared. With count_wins_ set, the
					// run's cells move to winnerMarks, and a sixth matching cell then adds only
					// itself.
					if(rule_cnt >= 5) {
						if(rule_cnt == 5) entite_cnt++;
						if(count_wins_ ) {
							for(int j = 0; j < wins.Count; j++) 
								this.winnerMarks.AddPosition(wins.PosAt(j));
							wins.RemoveAll();
						}
						until_end = false;
					}
				
				}
				
				// A run of exactly size_ that lasts to the last scanned cell is counted here by
				// the same open-end rule.
				if(until_end) {
						if (!front_way || !back_way) 
							entite_cnt++;
						if (!front_way && !back_way) 
							entite_cnt++;
				}
				
			}
			return entite_cnt;
		}
		
		/// <summary>
		/// Same scan as countRowEntites with rows and columns swapped. Here r names a column, and
		/// the line runs down brd[0..4, r] between the getMarkFromColNeighbour cells before row 0
		/// and after row 4.
		/// </summary>
		private int countColumnEntites(PlayerId id_,int size_,PlayBoards boards_,int layer_,bool count_wins_)
		{
			PlayBoard brd = boards_.getPlayBoardForLayer(layer_);
			byte cnt_ =  (byte)id_;
			
			int neig_size = 3;
			int entite_cnt = 0;
			int rule_cnt = 0;
			
			bool until_end = false;
			bool front_way = true;
			bool back_way = true;
			PlayerPositions wins = new PlayerPositions();
			
			for(int r = 0 ; r < 5 ; r++) {
				rule_cnt = 0;
				until_end = false;
				front_way = true;
				back_way  = true;
				
				if(count_wins_ && size_ == 5)
					wins.RemoveAll();
				
				for(int i = 0 ; i < (5+2*neig_size); i++) {
					//front side
					if(i < neig_size) {
						//start and end of row
						if((r == 0 || r == 4) && i < (neig_size-1) ) 
							continue;
						if(this.ruler.IsValidUsedPosition(boards_.getPosFromColNeighbour(layer_,0,r,(neig_size-i),PlayerId.PLAYER_NONE))) {
							byte br_id = boards_.getMarkFromColNeighbour(layer_,0,r,(neig_size-i));
							if(br_id ==  cnt_) {
								rule_cnt++;
								if(count_wins_ && size_ == 5)
									wins.AddPosition(boards_.getPosFromColNeighbour(layer_,0,r,(neig_size-i),(PlayerId)cnt_));
							}
							else {
								rule_cnt = 0;
								wins.RemoveAll();
								if(br_id == (byte)PlayerId.PLAYER_NONE)
								{
									if(until_end)
										front_way = false;
									else
										back_way = false;
								}
							}
						}
						else continue;
					}
					//back side
					else if(i >= (5+neig_size)) {
						if((r == 0 || r == 4) && i > (5+neig_size)) 
							continue;
						if(this.ruler.IsValidUsedPosition(boards_.getPosFromColNeighbour(layer_,4,r,(i-5-neig_size+1),PlayerId.PLAYER_NONE))) {
							byte br_id = boards_.getMarkFromColNeighbour(layer_,4,r,(i-5-neig_size+1));
							if(br_id ==  cnt_) {
								rule_cnt++;
								if(count_wins_ && size_ == 5)
									wins.AddPosition(boards_.getPosFromColNeighbour(layer_,4,r,(i-5-neig_size+1),(PlayerId)cnt_));
							}
							else {
								rule_cnt = 0;
								wins.RemoveAll();
								if(br_id == (byte)PlayerId.PLAYER_NONE) 
								{
									if(until_end)
										front_way = false;
									else
										back_way = false;
								}
							}
						}
						else continue;
					}
					else  {
						// brd is indexed [row, column], so i-neig_size is the row here.
						if(!this.ruler.IsValidUsedPosition(new PlayerPosition(layer_,(i-neig_size),r,PlayerId.PLAYER_NONE))) {
							continue;
						}
						byte br_id = brd[(i-neig_size),r];
						if(br_id == cnt_) {
							rule_cnt++;
							if(count_wins_ && size_ == 5)
								wins.AddPosition(new PlayerPosition(layer_,(i-neig_size),r,(PlayerId)br_id));
						}
						else {
							rule_cnt = 0;
							wins.RemoveAll();
							if(br_id == (byte)PlayerId.PLAYER_NONE)
							{
								if(until_end)
									front_way = false;
								else
									back_way = false;
							}
						}
					}
					if(until_end && rule_cnt == 0) {
						if(!front_way || !back_way)
							entite_cnt++;
						if(!front_way && !back_way)
							entite_cnt++;
						
						front_way = back_way;
						back_way = true;
						
					}
				
					if(rule_cnt == size_)
						until_end = true;
					else 
						until_end = false;
				
					if(rule_cnt >= 5) {
						if(rule_cnt == 5) entite_cnt++;
						if(count_wins_ ) {
							for(int j = 0; j < wins.Count; j++) 
								this.winnerMarks.AddPosition(wins.PosAt(j));
							wins.RemoveAll();
						}
						until_end = false;
					}
				
				}
				
				if(until_end) {
						if (!front_way || !back_way) 
							entite_cnt++;
						if (!front_way && !back_way) 
							entite_cnt++;
				}
				
			}
			return entite_cnt;
		}
		
		/// <summary>
		/// Clears only the winner cells and the two flags. Counts stored in rate_player_A and
		/// rate_player_B remain until SetEntites overwrites them.
		/// </summary>
		private void resetRates() 
		{
			this.removeWinnerMarks();
			this.is_rated_win = false;
			this.is_rated = false;
		}
		
		private void removeWinnerMarks() 
		{
			this.winnerMarks.RemoveAll();
		}
	}
}	
