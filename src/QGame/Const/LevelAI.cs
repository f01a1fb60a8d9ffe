/*
 * AI difficulty levels, listed from AI_RANDOM through AI_STRONG, valued zero to five.
 */
namespace QGame.Const
{
	public enum LevelAI
	{
		AI_RANDOM,
		AI_BEGINNER,
		AI_INTERMEDIATE,
		AI_EXPERIENCED,
		AI_ADVANCED,
		AI_STRONG
	}
}
