/*
 * Wraps one GameImpl and passes its game calls straight through, so callers keep a single object
 * across rounds. A round starts with InitGame. Moves go through PlayWithPosition for the player
 * and RobotMove for the robot, and NextOnStep reports whose turn it is. The game-over and winner
 * queries read the outcome. The two index helpers turn selection indices into PlayerId and LevelAI
 * values.
 */
using QGame;
using QGame.Impl;
using QGame.Const;


namespace Quixo {
    namespace Model {
        // 对外提供 入口. 维护一个持续的 Game 对象

        public class Game {
        
            /// <summary>
            /// Created once in the constructor and reused by every InitGame call, so one Game
            /// instance serves many rounds.
            /// </summary>
            private GameImpl impl;



            public Game() {
                impl = new GameImpl();
            }

            // 新一局游戏开始
            public void InitGame(LevelAI robot_level_, PlayerId who_starts_)
            {
                impl.Init(robot_level_, who_starts_);
            }

            // 对局过程中. 
            public bool PlayWithPosition(PlayerPosition pos_)
            {
                return impl.PlayWithPosition(pos_);
            }

            // 机器人考虑下一步
            public void RobotMove()
            {
                impl.RobotMove();
            }

            public PlayerPosition GetRobotStep() { return impl.GetRobotNextStep(); }

            // 下一轮是谁
            public PlayerId NextOnStep() { return impl.NextToGo(); }


            public bool IsGameOver() { return impl.IsGameOver(); }

            public bool IsPlayerWinner() { return impl.IsPlayerWinner(); }

            public bool IsRobotWinner() { return impl.IsRobotWinner(); }

            public bool IsDeuce() { return impl.IsDeuce(); }

            public PlayerPositions GetWinnerPositions()
            {
                return impl.GetWinnerPositions();
            }

            public PlayerId Player { get { return impl.Player; } }
            public PlayerId Robot { get { return impl.Robot; } }

            public PlayerId GetPlayerIdFromIndex(int inx_)
            {
                // Any index other than 0 or 1, such as -1 or 2, yields PLAYER_NONE instead of
                // throwing.
                switch( inx_ )
                {
                    case 0: return PlayerId.PLAYER_A;
                    case 1: return PlayerId.PLAYER_B;
                    default:
                        return PlayerId.PLAYER_NONE;
                }

            }

            public LevelAI GetLevelAIfromIndex(int inx_)
            {
                switch (inx_)
                {
                    case 0: return LevelAI.AI_BEGINNER;
                    case 1: return LevelAI.AI_INTERMEDIATE;
                    case 2: return LevelAI.AI_EXPERIENCED;
                    case 3: return LevelAI.AI_ADVANCED;
                    case 4: return LevelAI.AI_STRONG;
                    // An unknown index such as 7 falls back to AI_BEGINNER, the same result as
                    // index 0.
                    default: return LevelAI.AI_BEGINNER ;
                }
            }

        }
        
    }
}
