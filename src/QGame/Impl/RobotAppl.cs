using QGame.Const;
using QGame.Interfaces;


namespace QGame.Impl
{
    // The class eases play against Robot.
    public class RobotAppl : IRobotAppl
    {
        // Constructor
        public RobotAppl()
        {
            // Beginner is the default until a derived class changes Level.
            level = LevelAI.AI_BEGINNER;
            impl = new Robot();
        }


        // Makes a move of the game, for example:
        // 1. last_.PlayerMove(current)
        // 2. last_.PlayerMove(next); ....
        public virtual PlayerPosition PlayerMove(PlayerPosition last_)
        {
            return impl.PlayerMove(last_);
        }


        // Getter/setter for the identificator of the player
        public virtual PlayerId Id
        { 
            get { return impl.Id; }
            // Setting Id is what configures the robot, using the level stored at that moment.
            // Level therefore has to be set before Id, and a later Level change has no effect
            // until Id is set again.
            set { impl.SetRobotToPlay(value, level); } 
        }


        // Setter for the level of AI
        protected LevelAI Level
        {
            set { level = value; }
        }


        Robot impl;         // Real implementation
        LevelAI level;      // AI level
    }


    // Derived class, playing on level of BEGINNER
    public class RobotBigginer : RobotAppl
    {
        // Constructor
        // Note: level of beginner is supported in this version only
        public RobotBigginer()
        {
            // Runs after the base constructor, which has already stored AI_BEGINNER.
            Level = LevelAI.AI_BEGINNER;
        }
    }
}
