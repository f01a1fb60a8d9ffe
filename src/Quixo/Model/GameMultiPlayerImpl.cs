/// <summary>
/// Duel logic.
/// </summary>

namespace Quixo.Model {

	using QGame.Impl;
	using QGame.Const;
	using QGame.Interfaces;


	/// <summary>
	/// One board shared by the home player and the away player, whose moves arrive from the rival.
	/// </summary>
	public class GameMultiPlayerImpl : IGameLogic {

		PlayerId home_id;
		PlayerId away_id;

		CubeBoard board;

		PlayerId next_player;

		public GameMultiPlayerImpl(bool is_home_player_a_) {
			this.home_id = is_home_player_a_ ? PlayerId.PLAYER_A : PlayerId.PLAYER_B;
			this.away_id = PlayerPosition.OppositePlayer(this.home_id);
			this.next_player = PlayerId.PLAYER_A;

			this.board = new CubeBoard();
		}

		public virtual void Init(PlayerId who_starts_) {
			this.board.Reset();
			this.next_player = who_starts_;
		}

		public virtual bool PlayWithPosition(PlayerPosition next_) {
			bool added = board.AddNextPosition(next_);
			if (added)
				this.next_player = away_id;
			return added;
		}

		/// <summary>
		/// The move is placed with the away mark, whatever mark the received text carried.
		/// </summary>
		public virtual bool PlayWithAwayPlayerPosition(PlayerPosition next_) {
			bool added = board.AddNextPosition(new PlayerPosition(next_.Layer, next_.Row, next_.Col, away_id));
			if (added)
				this.next_player = home_id;
			return added;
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

		public virtual bool IsHomePlayerWinner() {
			return this.board.IsPlayerWinner(home_id);
		}

		public virtual bool IsAwayPlayerWinner() {
			return this.board.IsPlayerWinner(away_id);
		}

		public virtual PlayerPositions GetWinnerPositions() {
			return this.board.GetWinnerPositions();
		}

		public virtual bool IsDeuce() {
			return this.board.IsDeuce();
		}

		public virtual PlayerId Player {
			get {return home_id;}
		}
	}
}
