/*
 * Visibility and a back command, implemented by the Menu base class.
 */
namespace Valtatro.Golf.GUI.Menu
{
    public interface IMenu
    {
        bool Visible { get; set; }

        void Back();
    }
}
