/*
 * Board marks per player; PLAYER_B and PLAYER_B_WINNER auto-increment to 98 and 66.
 */
namespace QGame.Const
{
	public enum PlayerId
	{
		PLAYER_NONE = 32,
		PLAYER_A = 97,
		PLAYER_B,
		PLAYER_A_WINNER = 65,
		PLAYER_B_WINNER
	}
}
