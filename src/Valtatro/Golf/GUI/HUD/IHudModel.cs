/*
 * Actions the in-game HUD calls: pause, resume, menus and the ad-removal purchase.
 */
namespace Valtatro.Golf.GUI.HUD
{
    public interface IHudModel
    {
        void Pause();

        void Resume();

        void SuitMenu();

        void Menu();

        IapResponder RemoveAds();
    }
}
