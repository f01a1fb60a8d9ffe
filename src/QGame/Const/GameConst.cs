/*
 * Integer tuning values for board size, scoring weights and stone limits, kept as enum members.
 */
namespace QGame.Const
{
	public enum GameConst
	{
		RATE_INF = 10000,
		RATE_DRAW = 0,
		BOARD_SIZE = 5,
		WEIGHT_ENTITE_MULTIPLIER = 10,
		WEIGHT_ENTITE_DEC_MULTIPLIER = 4,
		WEIGHT_CUBE_MULTIPLIER = 10,
		WEIGHT_CENTRAL_CUBE = 4,
		WEIGHT_CENTRAL_CUBE_NEGHBOUR = 1,
		WEIGHT_CORNER = 1,
		MAX_STONES_CNT = 90
	}
}
