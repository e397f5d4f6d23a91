/*
 * Actions the level-complete Root forwards unchanged: main menu, retry, or next level.
 */
namespace Valtatro.Golf.GUI.LevelComplete
{
    public interface ILevelCompleteModel
    {
        void Menu();

        void Retry();

        void LoadNextLevel();
    }
}
