/*
 * AI contract: Init sets player and level, then FindPosition picks a move given the last position
 * played.
 */
using QGame.Const;
using QGame.Impl;

namespace QGame.Interfaces
{
	public interface IGameAI
	{
		PlayerId Id { get; }

		void Init (PlayerId id_, LevelAI level_);

		PlayerPosition FindPosition (PlayerPosition lastPos_);

		void ActivateHeuristic ();

		void DeactivateHeuristic ();
	}
}
