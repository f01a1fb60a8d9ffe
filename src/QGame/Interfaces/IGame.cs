/*
 * Minimal contract for something that runs a game through a single Play call.
 */
namespace QGame.Interfaces
{
	public interface IGame
	{
		void Play ();
	}
}
