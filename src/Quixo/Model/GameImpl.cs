/// <summary>
/// Game impl.
/// </summary>

namespace Quixo.Model {

	using System.Text;
	using QGame.Impl;
	using QGame.Const;


	/// <summary>
	/// Wraps a CubeBoard and a Robot; the human side is fixed to PLAYER_A and the robot to
	/// PLAYER_B.
	/// </summary>
	public class GameImpl : IGamePlayerVersusRobotLogic {
		
		const PlayerId player_id = PlayerId.PLAYER_A;
		const PlayerId robot_id = PlayerId.PLAYER_B;
		
		CubeBoard board;
		
		PlayerId next_player;
		Robot robot;
		
		/// <summary>
		/// last_step holds the most recent position passed to PlayWithPosition, from either side,
		/// and is the input RobotMove gives the robot; next_step holds the robot's reply.
		/// </summary>
		PlayerPosition last_step, next_step;
		
		public GameImpl() {
			this.next_player = PlayerId.PLAYER_A;
			
			this.board = new CubeBoard();
			this.robot = new Robot();
		}
		
		/// <summary>
		/// last_step is set to a fresh PlayerPosition rather than null, so RobotMove still asks the
		/// robot for a move when it opens the game.
		/// </summary>
		public virtual void Init(LevelAI robot_level_, PlayerId who_starts_) {
			this.board.Reset();
			
			this.robot.SetRobotToPlay(PlayerId.PLAYER_B, robot_level_);
			
			
			this.next_player = who_starts_;
			
			this.last_step = new PlayerPosition();
		}
		
		public void RobotMove() {
			if (this.last_step != null)
				this.next_step = this.robot.PlayerMove(this.last_step);
		}
		
		/// <summary>
		/// Returns null until RobotMove has run at least once.
		/// </summary>
		public virtual PlayerPosition GetRobotNextStep() {
			return next_step;
		}
		
		/// <summary>
		/// last_step is stored even if the board rejects the move, but next_player only switches,
		/// to the opposite of the played mark, when the board accepts it.
		/// </summary>
		public virtual bool PlayWithPosition(PlayerPosition next_) {
			this.last_step = next_;
			if (!board.AddNextPosition(next_))
				return false;
			this.next_player = PlayerPosition.OppositePlayer(next_.Mark);
			return true;
		}
		
		public virtual PlayerId NextToGo() {
			return this.next_player;
		}
		
		public virtual PlayerId GetIdFromBoard(int l_, int r_, int c_) {
			return this.board.MarkOnPoz(l_, r_, c_);
		}	
		
		public virtual bool IsGameOver() {
			return this.board.IsFinished();
		}
		
		public virtual bool IsPlayerWinner() {
			return this.board.IsPlayerWinner(player_id);
		}
		
		public virtual bool IsRobotWinner() {
			return this.board.IsPlayerWinner(robot_id);
		}
		
		public virtual PlayerPositions GetWinnerPositions() {
			return this.board.GetWinnerPositions();
		}
		
		public virtual bool IsDeuce() {
			return this.board.IsDeuce ();
		}
		
		public virtual PlayerId Player {
			get {return player_id;}
		}
		
		public virtual PlayerId Robot {
			get {return robot_id;}
		}
		
		/// <summary>
		/// Each check is independent, so the text can be empty or hold several lines.
		/// </summary>
		string printGameWinner() {
			StringBuilder s=new StringBuilder();
			
			if(this.board.IsPlayerWinner(PlayerId.PLAYER_A))
				s.AppendLine("Player A is winner.");
			
			if(this.board.IsPlayerWinner(PlayerId.PLAYER_B))
				s.AppendLine("Player B is winner.");
			
			if(this.board.IsDeuce())
				s.AppendLine("Player A and B are in draw.");
			
			return s.ToString();
		}
	}
}
