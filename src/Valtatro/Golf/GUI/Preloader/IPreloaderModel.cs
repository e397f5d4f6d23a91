/*
 * Model interface for the preloader screen; it declares no members.
 */
namespace Valtatro.Golf.GUI.Preloader
{
	public interface IPreloaderModel
	{
	}
}
