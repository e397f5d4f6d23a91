/*
 * A dialog's visibility flag and back command, switched by the SmallWorlds Root.
 */
namespace Valtatro.Golf.GUI.SmallWorlds
{
	public interface IDialog
	{
		bool Visible { get; set; }

		void Back();
	}
}
