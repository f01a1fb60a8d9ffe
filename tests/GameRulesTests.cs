/*
 * Checks the rules of a cube whose faces are layers 0 to 5 of 5 by 5 cells. It covers
 * five-in-a-row wins, including a row that carries on over a face edge, and copies of boards and
 * rates that stay independent. It also covers which cells Rule accepts, robots answering with
 * valid cells, the text form of a position, and the two-phone duel, where the rival's moves are
 * stored under the away mark. Game and GameMultiPlayer are driven through InitGame and
 * PlayWithPosition, while CubeBoard, Rule and the robot factory are checked on boards of their
 * own.
 */
using System.Collections.Generic;
using System.Linq;
using QGame.Const;
using QGame.Impl;
using QGame.Interfaces;
using Quixo.Model;
using Xunit;

namespace CubeGame.Tests
{
    public class GameRulesTests
    {
        /// <summary>
        /// Shorthand for a player A stone at a layer, row and column.
        /// </summary>
        static PlayerPosition A(int layer, int row, int col) { return new PlayerPosition(layer, row, col, PlayerId.PLAYER_A); }

        /// <summary>
        /// Turns positions into a set of "layer/row/col/mark" strings, so two collections compare
        /// regardless of order and of the position type's own equality.
        /// </summary>
        static HashSet<string> cells(PlayerPositions positions)
        {
            return new HashSet<string>(Enumerable.Range(0, positions.Count).Select(i => positions.PosAt(i))
                .Select(p => p.Layer + "/" + p.Row + "/" + p.Col + "/" + p.Mark));
        }

        /// <summary>
        /// Plays every move as the player and fails the test on any move that is refused.
        /// </summary>
        static void playAll(Game game, IEnumerable<PlayerPosition> moves)
        {
            foreach (PlayerPosition p in moves)
                Assert.True(game.PlayWithPosition(p));
        }

        [Fact]
        public void FiveInARowWinsAlsoOverAFaceEdgeWithThoseFiveAsWinners()
        {
            Game game = new Game();
            PlayerPosition[] row = { A(0, 2, 0), A(0, 2, 1), A(0, 2, 2), A(0, 2, 3), A(0, 2, 4) };
            // Face 1's right column is face 2's left one, so the row goes on at face 2's second column.
            PlayerPosition[] overEdge = { A(0, 1, 2), A(0, 1, 3), A(0, 1, 4), A(1, 1, 1), A(1, 1, 2) };
            foreach (PlayerPosition[] line in new[] { row, overEdge })
            {
                // InitGame before each line clears the board, so the over-edge row starts on an
                // empty cube.
                game.InitGame(LevelAI.AI_BEGINNER, PlayerId.PLAYER_A);
                playAll(game, line.Take(4));
                Assert.False(game.IsGameOver());
                playAll(game, line.Skip(4));
                Assert.True(game.IsGameOver());
                Assert.True(game.IsPlayerWinner());
                Assert.False(game.IsRobotWinner() || game.IsDeuce());
                // The winner positions are exactly the five played, compared as cell sets.
                Assert.Equal(cells(line.Aggregate(new PlayerPositions(), (ps, p) => { ps.AddPosition(p); return ps; })), cells(game.GetWinnerPositions()));
            }

            // A rival stone inside the row breaks it, and a taken cell takes no stone.
            game.InitGame(LevelAI.AI_BEGINNER, PlayerId.PLAYER_A);
            // The B stone at column 2 leaves player A two stones on each side, so there is no
            // five. Replaying column 2 then fails because the cell is taken.
            playAll(game, new[] { A(0, 2, 0), A(0, 2, 1), new PlayerPosition(0, 2, 2, PlayerId.PLAYER_B), A(0, 2, 3), A(0, 2, 4), A(1, 2, 1) });
            Assert.False(game.PlayWithPosition(A(0, 2, 2)));
            Assert.False(game.IsGameOver());
        }

        [Fact]
        public void ACopiedBoardOrRateStaysApartEqualBoardsHashAlikeAndContinueClearsAWin()
        {
            CubeBoard board = new CubeBoard();
            board.AddNextPosition(A(0, 2, 0));
            PlayBoards copy = board.CopyPlayBoards();
            // The copy equals the original, is found in a set holding the original so it hashes
            // alike, and the same holds for its layer 0 board.
            Assert.Equal(board.Desks, copy);
            Assert.Contains(copy, new HashSet<PlayBoards> { board.Desks });
            Assert.Contains(copy.getPlayBoardForLayer(0), new HashSet<PlayBoard> { board.Desks.getPlayBoardForLayer(0) });
            copy.setMarkToBoards(0, 2, 1, (byte)PlayerId.PLAYER_B);
            // Marking the copy leaves the original cell empty, so the copy is independent of the
            // board.
            Assert.Equal(PlayerId.PLAYER_NONE, board.MarkOnPoz(0, 2, 1));

            // A rate taken with one stone is a snapshot. After a second stone the board's new rate
            // counts a two-stone entity, but this earlier rate still counts none.
            PlayerRate single = board.Rate(PlayerId.PLAYER_A);
            board.AddNextPosition(A(0, 2, 1));
            Assert.NotEqual(0, board.Rate(PlayerId.PLAYER_A).RateForEntiteWithSize(2));
            Assert.Equal(0, single.RateForEntiteWithSize(2));

            // Columns 2 to 4 complete row 2 of layer 0, finishing the board. Continue then clears
            // the finished state and empties the winner list.
            for (int col = 2; col < 5; col++)
                board.AddNextPosition(A(0, 2, col));
            Assert.True(board.IsFinished());
            board.Continue();
            Assert.False(board.IsFinished());
            Assert.Equal(0, board.GetWinnerPositions().Count);
        }

        [Fact]
        public void RuleRefusesATakenCellACornerAndCellsOfANeighbouringFace()
        {
            CubeBoard board = new CubeBoard();
            Rule rule = new Rule(board);
            // An empty board offers player A 90 positions.
            Assert.Equal(90, new PlayerPosGenerator(board) { Id = PlayerId.PLAYER_A }.GetPositionsList().Count);

            Assert.True(rule.IsValidPosition(A(0, 0, 2)));
            board.AddNextPosition(A(0, 0, 2));
            Assert.False(rule.IsValidPosition(new PlayerPosition(0, 0, 2, PlayerId.PLAYER_B)));
            // Corners are refused, as here (0,0,0) and below (2,4,4).
            Assert.False(rule.IsValidPosition(A(0, 0, 0)));
            Assert.False(rule.IsValidPosition(A(2, 4, 4)));
            // Column 0 of layer 1 is the same cells as layer 0's right column (see the over-edge
            // row above) and is refused. Layer 1's top row and layer 5's centre are accepted,
            // while layer 4's top row is refused.
            Assert.False(rule.IsValidPosition(A(1, 2, 0)));
            Assert.True(rule.IsValidPosition(A(1, 0, 2)));
            Assert.False(rule.IsValidPosition(A(4, 0, 2)));
            Assert.True(rule.IsValidPosition(A(5, 2, 2)));
            // A null position is refused rather than throwing.
            Assert.False(rule.IsValidPosition(null));
        }

        [Fact]
        public void RobotAnswersWithAFreeValidCell()
        {
            // mirror replays both sides' moves, so Rule can check each robot answer against the
            // same cells the game holds.
            CubeBoard mirror = new CubeBoard();
            Rule rule = new Rule(mirror);
            Game game = new Game();
            game.InitGame(LevelAI.AI_INTERMEDIATE, PlayerId.PLAYER_A);
            for (int move = 0; move < 4; move++)
            {
                // Player A walks down column 2 of layer 2, and a robot stone may already sit on
                // one of these cells.
                PlayerPosition mine = A(2, move, 2);
                bool placed = game.PlayWithPosition(mine);
                mirror.AddNextPosition(mine);
                // A stone placed passes the turn to the robot; a taken cell keeps it.
                Assert.Equal(placed ? game.Robot : game.Player, game.NextOnStep());
                // RobotMove works out the answer and GetRobotStep reads it. The answer is then
                // played like any stone, after which the turn is the player's again.
                game.RobotMove();
                PlayerPosition answer = game.GetRobotStep();
                Assert.Equal(game.Robot, answer.Mark);
                Assert.True(rule.IsValidPosition(answer), answer.ToString());
                game.PlayWithPosition(answer);
                mirror.AddNextPosition(answer);
                Assert.Equal(game.Player, game.NextOnStep());
            }

            // A beginner robot used on its own is given its mark and the opponent's move. It must
            // return a B stone that is valid on a board holding that move.
            IRobotAppl robot = RobotFactory.CreateRobot(LevelAI.AI_BEGINNER);
            robot.Id = PlayerId.PLAYER_B;
            CubeBoard board = new CubeBoard();
            board.AddNextPosition(A(4, 2, 2));
            PlayerPosition reply = robot.PlayerMove(A(4, 2, 2));
            Assert.Equal(PlayerId.PLAYER_B, reply.Mark);
            Assert.True(new Rule(board).IsValidPosition(reply), reply.ToString());
            // No robot is made for the strong level: the factory gives null.
            Assert.Null(RobotFactory.CreateRobot(LevelAI.AI_STRONG));
        }

        [Fact]
        public void PlayerPositionTextRoundTrips()
        {
            // Layer, row and column are written one-based, so 5,4,3 prints as layer 6, row 5, col
            // 4. The mark and bonity are parsed back too, so the parsed position equals the
            // original.
            PlayerPosition p = new PlayerPosition(5, 4, 3, PlayerId.PLAYER_B) { Bonity = -30 };
            string text = p.ToString();
            Assert.Equal("Player B, layer: 6, row: 5, col: 4, bonity: -30. ", text);
            PlayerPosition back = new PlayerPosition();
            back.FromString(text);
            Assert.Equal(p, back);
            Assert.Equal(-30, back.Bonity);
        }

        [Fact]
        public void DuelPlacesTheRivalsMovesWithTheAwayMarkAndReportsTheAwayWinner()
        {
            // Built with true and started with B, the home player is A and the rival, B, moves
            // first.
            GameMultiPlayer game = new GameMultiPlayer(true);
            game.InitGame(PlayerId.PLAYER_B);
            Assert.Equal(PlayerId.PLAYER_A, game.Player);
            for (int col = 0; col < 5; col++)
            {
                Assert.Equal(PlayerId.PLAYER_B, game.NextOnStep());
                // The rival's text says "Player A", as the rival is A on its own phone.
                Assert.True(game.PlayWithAwayPlayerPosition(A(0, 2, col)));
                Assert.Equal(PlayerId.PLAYER_A, game.NextOnStep());
                // Home player A fills only columns 0 to 3 of row 3, so rival B completes row 2
                // first, on its fifth move.
                if (col < 4)
                    Assert.True(game.PlayWithPosition(A(0, 3, col)));
            }
            // Once the game is over, a further rival move is refused.
            Assert.False(game.PlayWithAwayPlayerPosition(A(0, 3, 0)));
            Assert.True(game.IsGameOver());
            Assert.True(game.IsAwayPlayerWinner());
            Assert.False(game.IsHomePlayerWinner() || game.IsDeuce());
            // All five winning cells carry the B mark.
            Assert.All(cells(game.GetWinnerPositions()), c => Assert.EndsWith("PLAYER_B", c));
            Assert.Equal(5, game.GetWinnerPositions().Count);
        }
    }
}
