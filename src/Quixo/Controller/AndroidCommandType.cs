/*
 * Two command kinds for the Android controller: chat and multiplayer.
 */
namespace Quixo.Controller
{
	public enum AndroidCommandType
	{
		Chat,
		Multiplayer
	}
}
