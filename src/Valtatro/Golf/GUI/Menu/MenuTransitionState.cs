/*
 * Phases of a switch between menus; MenuModel acts only on End.
 */
namespace Valtatro.Golf.GUI.Menu
{
    public enum MenuTransitionState
    {
        Start,
        Switch,
        End
    }
}
