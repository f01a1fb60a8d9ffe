/*
 * Turns an AI level into display text. Both methods map the same five LevelAI values to the name
 * constants; any other value returns an empty string.
 */
using System;
using UnityEngine;

using QGame.Const;

namespace Quixo.Model
{
    public static class LevelMessages
    {
        public const String levelRandom = "Random";
        public const String levelBeginner = "Beginner";  
        public const String levelNovice = "Novice";  
        public const String levelIntermediate = "Intermediate";  
        public const String levelExperienced = "Experienced";  
        public const String levelStrong = "Strong";
        public const String levelAdvanced = "Advanced";  
        public const String levelClever = "Clever";
        public const String levelExpert = "Expert";
        public const String levelChampion = "Champion";
        public const String levelMaster = "Master";

        /// <summary>
        /// Builds "Level: N as Name", where N is the enum's integer value, so the number follows
        /// LevelAI's declared numbering rather than the order of cases here.
        /// </summary>
        public static string getMsgWithNum(LevelAI level)
        {    
	        string res = null;
            switch(level)
            {
                case LevelAI.AI_BEGINNER:
                    res = levelBeginner;
                    break;
                case LevelAI.AI_INTERMEDIATE:
                    res = levelIntermediate;
                    break;
                case LevelAI.AI_EXPERIENCED:
                    res = levelExperienced;
                    break;
                case LevelAI.AI_ADVANCED:
                    res = levelAdvanced;
                    break; 
                case LevelAI.AI_STRONG:
                    res = levelStrong;
                    break;
                default:
    	            return string.Empty;
            }

            return String.Format("Level: {0} as {1}", (int)level, res);
        }

        /// <summary>
        /// Same mapping as getMsgWithNum, but returns the name alone.
        /// </summary>
        public static string getMsg(LevelAI level)
        {    
	        string res = null;
            switch(level)
            {
                case LevelAI.AI_BEGINNER:
                    res = levelBeginner;
                    break;
                case LevelAI.AI_INTERMEDIATE:
                    res = levelIntermediate;
                    break;
                case LevelAI.AI_EXPERIENCED:
                    res = levelExperienced;
                    break;
                case LevelAI.AI_ADVANCED:
                    res = levelAdvanced;
                    break; 
                case LevelAI.AI_STRONG:
                    res = levelStrong;
                    break;
                default:
    	            return string.Empty;
            }

            return res;
        }
    }
}
