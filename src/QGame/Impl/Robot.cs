using QGame.Const;
using QGame.Interfaces;


namespace QGame.Impl
{
    // "Dumb" robot implementation
    public class Robot : IRobot
    {
        // Constructor
        public Robot()
        {
            // All move finding is delegated to GameAlphaBetaAI.
            ai = new GameAlphaBetaAI();
        }

        // Set robot to play as player id_ on the AI level level_
        public void SetRobotToPlay(PlayerId id_, LevelAI level_)
        {
            id = id_;
            level = level_;
            // Id is read back from ai, so it reports what Init stored, not the local id field.
            ai.Init(this.id, this.level);
        }

        // Makes a move of the game, for example:
        // 1. this_player.PlayerMove(lastMovePosition);
        // 2. last_player.PlayerMove(thisMovePosition); ....
        public virtual PlayerPosition PlayerMove(PlayerPosition lastPos_)
        {
            // lastPos_ is the opponent's last move; the returned position is this robot's reply.
            return ai.FindPosition(lastPos_);
        }

        // Get identificator of the player.
        public virtual PlayerId Id { get { return ai.Id; } }


        // Returns opponent id. For example: if this_player's id is 'A'
        // then opponent 'B'
        private PlayerId getOppositeId()
        {
            return (Id == PlayerId.PLAYER_A) ?
                PlayerId.PLAYER_B : PlayerId.PLAYER_A;
        }


        GameAlphaBetaAI ai;        // Real AI
        PlayerId id;    // Player identificator
        LevelAI level;  // AI level
    }
}
