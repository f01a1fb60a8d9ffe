/*
 * Turns an AI level into a robot player. AI_BEGINNER is the only level handled.
 */
using QGame.Const;
using QGame.Impl;
using QGame.Interfaces;

namespace QGame.Impl
{
    public static class RobotFactory
    {
        // Creates AI player with level
        public static IRobotAppl CreateRobot(LevelAI level_)
        {
            IRobotAppl ret = null;
            switch (level_)
            {
                case LevelAI.AI_BEGINNER:
                    ret = new RobotBigginer();
                    break;  
                // Any other level gives null, so callers must check the result before using it.
                default:
                    ret = null;
                    break;
            }

            return ret;
        }
    }
}
