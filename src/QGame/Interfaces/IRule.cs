/*
 * A single rule check deciding whether a given position is valid.
 */
using QGame.Impl;

namespace QGame.Interfaces
{
	public interface IRule
	{
		bool IsValidPosition (PlayerPosition pos_);
	}
}
