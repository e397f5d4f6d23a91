/*
 * What the start menu's contexts need from the game: sound and ad settings, the account's
 * crystals, the galaxy, level and suit lists and choices, purchases, ads and analytics. MenuModel
 * implements it on top of the saved progress. GalaxyMenu reads the galaxies and crystals and
 * unlocks galaxies through it.
 */
using System.Collections.Generic;

namespace Valtatro.Golf.GUI.Menu
{
    public interface IMenuModel
    {
        MenuViewModel ViewModel { get; set; }

        bool Mute { get; set; }

        bool MusicMute { get; set; }

        bool AdsEnabled { get; set; }

        bool TitleScreenVisible { get; set; }

        int GetAccountCrystals();

        List<Galaxy> GetGalaxies();

        /// <summary>
        /// True when the unlock succeeded. GalaxyMenu changes its own state only in that case.
        /// </summary>
        bool UnlockGalaxy(string galaxyId);

        List<Level> GetLevels();

        List<Suit> GetSuits();

        string GetCurrentGalaxyId();

        string GetCurrentLevelId();

        string GetCurrentSuitId();

        void SelectGalaxy(string galaxyId);

        void SelectLevel(string levelId);

        void WearSuit(string suitId);

        /// <summary>
        /// Called with each MenuTransitionState of a switch between two menus.
        /// </summary>
        void MenuTransition(Menu fromMenu, Menu toMenu, MenuTransitionState state);

        void NextLevelSelectComplete(string galaxyId, string levelId);

        IapResponder RemoveAds();

        IapResponder RestorePurchases();

        void CreditCrystals(int crystals);

        void UnlockEverything();

        void DeleteSaved();

        void ShowAd();

        void TriggerQuestionCheckpoints();
    }
}
