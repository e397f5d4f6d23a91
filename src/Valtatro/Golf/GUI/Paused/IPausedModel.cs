/*
 * Sound toggles and commands the pause screen uses: resume, menu and retry.
 */
namespace Valtatro.Golf.GUI.Paused
{
	public interface IPausedModel
	{
		bool Mute { get; set; }

		bool MusicMute { get; set; }

		void Resume();

		void Menu();

		void Retry();
	}
}
