/*
 * Backs the start menu's data contexts with the player's saved progress, settings and purchases.
 * It reaches them through the LevelManager and SettingsManager singletons that Awake stores. Start
 * needs ViewModel to be set already. It fills the root context from the account and settings, then
 * picks the first menu from the PlaySession flags. Later calls from the menus read or change
 * progress through levelManager and copy the crystal count back into ViewModel.context. Setting a
 * settings property saves at once. A handler on AdsEnabledChanged keeps the ad toggles in step
 * until OnDestroy removes it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Valtatro.Golf.GUI.Menu
{
    /// <summary>
    /// Serves the start menu's contexts from the player's progress, settings and purchases, and opens
    /// the menu that fits how the scene was reached.
    /// </summary>
    public class MenuModel : Singleton<MenuModel>, IMenuModel
    {
        private LevelManager levelManager;
        private SettingsManager settingsManager;
        /// <summary>
        /// The galaxy picked in this menu. It is null until SelectGalaxy runs and is set back to
        /// null by DeleteSaved; while null, GetCurrentGalaxyId uses the current level's galaxy.
        /// </summary>
        private string galaxyId;

        public MenuViewModel ViewModel { get; set; }

        public bool Mute
        {
            get
            {
                return settingsManager.Settings.Mute;
            }
            set
            {
                // Each change is logged to analytics before it is stored, and Save runs on every
                // assignment.
                MuteEvent muteEvent = new MuteEvent();
                muteEvent.Mute = value;
                Singleton<AnalyticsManager>.Instance.LogEvent(muteEvent);
                settingsManager.Settings.Mute = value;
                settingsManager.Save();
            }
        }

        public bool MusicMute
        {
            get
            {
                return settingsManager.Settings.MusicMute;
            }
            set
            {
                MusicMuteEvent musicMuteEvent = new MusicMuteEvent();
                musicMuteEvent.Mute = value;
                Singleton<AnalyticsManager>.Instance.LogEvent(musicMuteEvent);
                settingsManager.Settings.MusicMute = value;
                settingsManager.Save();
            }
        }

        public bool AdsEnabled
        {
            get
            {
                return settingsManager.Settings.AdsEnabled;
            }
            set
            {
                settingsManager.Settings.AdsEnabled = value;
                settingsManager.Save();
            }
        }

        public bool TitleScreenVisible
        {
            get
            {
                return Singleton<TitleScreenController>.Instance.Visible;
            }
            set
            {
                Singleton<TitleScreenController>.Instance.Visible = value;
            }
        }

        void Awake()
        {
            // Both managers are stored here because Start and every later call use them.
            levelManager = Singleton<LevelManager>.Instance;
            settingsManager = Singleton<SettingsManager>.Instance;
        }

        void Start()
        {
            // This throws if ViewModel has not been assigned before Start runs.
            Root root = ViewModel.context;
            root.Crystals = levelManager.Account.Crystals;
            root.Mute = Mute;
            root.MusicMute = MusicMute;
            root.SettingsMenu.AdsEnabled = AdsEnabled;
            root.MainMenu.RemoveAdsVisible = AdsEnabled;
            // Subscribed here and removed in OnDestroy, so a later change of the setting reaches
            // the settings and main menus.
            settingsManager.Settings.AdsEnabledChanged += OnAdsEnabledChanged;
            Singleton<AdvertisingManager>.Instance.PreloadConfig();

            PlaySession session = Singleton<PlaySession>.Instance;
            // ReturnToGame is checked before LevelMenu. ReturnToGame and NextLevel are cleared as
            // they are used so that a later load of this scene does not repeat them; LevelMenu is
            // left unchanged.
            if (session.ReturnToGame)
            {
                session.ReturnToGame = false;
                root.SuitMenu.ReturnToGame = true;
                // The suit list is filled before the suit menu becomes the selected one.
                root.SuitMenu.UpdateSuits();
                root.SelectedMenu = root.SuitMenu;
            }
            else if (session.LevelMenu)
            {
                root.LevelMenu.UpdateLevels();
                root.SelectedMenu = root.LevelMenu;
                if (session.NextLevel)
                {
                    session.NextLevel = false;
                    PlayerLevel next = levelManager.GetNextLevel();
                    // When GetNextLevel returns null, the level menu opens without the next-level
                    // step.
                    if (next != null)
                    {
                        root.NextLevel(next.Level.GalaxyId, next.Level.Id);
                    }
                }
            }
            else
            {
                root.SelectedMenu = root.MainMenu;
            }
            // The first menu opens without a transition, so it is complete at once.
            root.SelectedMenu.TransitionComplete = true;
            // MenusVisible is set only after a menu has been chosen and marked complete.
            root.MenusVisible = true;
        }

        void OnDestroy()
        {
            // Skips the unsubscribe when no settings manager was stored.
            if (settingsManager != null)
            {
                settingsManager.Settings.AdsEnabledChanged -= OnAdsEnabledChanged;
            }
        }

        public int GetAccountCrystals()
        {
            return levelManager.Account.Crystals;
        }

        public List<Galaxy> GetGalaxies()
        {
            List<Galaxy> galaxies = new List<Galaxy>();
            // global:: picks the data type, not this namespace's Galaxy context of the same name.
            foreach (global::Galaxy data in levelManager.Galaxies)
            {
                Galaxy galaxy = new Galaxy();
                galaxy.Id = data.Id;
                galaxy.Name = data.Name;
                galaxy.CrystalCost = data.CrystalCost;
                // ParentMenu and CanUnlock are left unset; GalaxyMenu.UpdateGalaxies fills them
                // in.
                galaxy.Locked = !levelManager.IsGalaxyUnlocked(data.Id);
                galaxies.Add(galaxy);
            }
            return galaxies;
        }

        public bool UnlockGalaxy(string galaxyId)
        {
            return levelManager.UnlockGalaxy(galaxyId);
        }

        /// <summary>
        /// The levels of the current galaxy, with each one's best crystals, score and time left.
        /// </summary>
        public List<Level> GetLevels()
        {
            List<Level> levels = new List<Level>();
            foreach (PlayerLevel playerLevel in levelManager.Levels)
            {
                // Only levels of the current galaxy are kept.
                if (playerLevel.Level.GalaxyId != GetCurrentGalaxyId())
                {
                    continue;
                }
                Level level = new Level(ViewModel.context);
                level.Id = playerLevel.Level.Id;
                level.Name = playerLevel.Level.Name;
                level.Crystals = playerLevel.Crystals;
                // The level's position within its galaxy: 0, 1, 2 and so on, counted after the
                // filter.
                level.TextureType = levels.Count;
                level.HasScore = playerLevel.BestScore != null;
                if (level.HasScore)
                {
                    level.Score = playerLevel.BestScore.Score;
                    // BestTMinus is read only when BestScore is set, so it must exist whenever a
                    // best score does.
                    int tMinus = playerLevel.BestTMinus.TMinus;
                    // Turns seconds into m:ss. For example, 95 gives "1:35".
                    level.TMinusText = string.Format("{0}:{1:00}", tMinus / 60, tMinus % 60);
                }
                levels.Add(level);
            }
            return levels;
        }

        public List<Suit> GetSuits()
        {
            List<Suit> suits = new List<Suit>();
            foreach (PlayerSuit playerSuit in levelManager.Suits)
            {
                Suit suit = new Suit();
                suit.Id = playerSuit.Suit.Id;
                suit.Name = playerSuit.Suit.Name;
                suit.Details = playerSuit.Suit.Details;
                // The SuitType value as an int: Default is 0, Desert 1, and so on up to Lava 4.
                suit.Type = (int)playerSuit.Suit.Type;
                suit.Locked = !playerSuit.Unlocked;
                suits.Add(suit);
            }
            return suits;
        }

        public string GetCurrentGalaxyId()
        {
            // Falls back to the current level's galaxy until a galaxy is picked in this menu, and
            // again after DeleteSaved.
            return galaxyId ?? levelManager.CurrentLevel.Level.GalaxyId;
        }

        public string GetCurrentLevelId()
        {
            return levelManager.CurrentLevel.Level.Id;
        }

        public string GetCurrentSuitId()
        {
            return levelManager.CurrentSuit.Suit.Id;
        }

        public void SelectGalaxy(string galaxyId)
        {
            // Unlike SelectLevel, this only remembers the choice for GetLevels and
            // GetCurrentGalaxyId; levelManager is not told.
            this.galaxyId = galaxyId;
        }

        public void SelectLevel(string levelId)
        {
            levelManager.SelectLevel(levelId);
        }

        public void WearSuit(string suitId)
        {
            levelManager.WearSuit(suitId);
        }

        public void LoadLevel(string levelId)
        {
            levelManager.LoadLevel(levelId);
        }

        /// <summary>
        /// The crystal count is refreshed each time a menu has finished appearing.
        /// </summary>
        public void MenuTransition(Menu fromMenu, Menu toMenu, MenuTransitionState state)
        {
            // Only the End state refreshes the crystals shown; Start and Switch are ignored.
            if (state == MenuTransitionState.End)
            {
                ViewModel.context.Crystals = levelManager.Account.Crystals;
            }
        }

        /// <summary>
        /// The next level shown by Root's animation becomes the current one.
        /// </summary>
        public void NextLevelSelectComplete(string galaxyId, string levelId)
        {
            // The galaxy is set first, so GetLevels then lists the levels of the galaxy this level
            // belongs to.
            SelectGalaxy(galaxyId);
            SelectLevel(levelId);
        }

        public IapResponder RemoveAds()
        {
            IapResponder responder = Singleton<IabManager>.Instance.RemoveAds();
            // The error handler is attached to every purchase, so any failure shows an alert. The
            // caller gets the responder to add its own handlers.
            responder.Error += PurchaseError;
            return responder;
        }

        public IapResponder RestorePurchases()
        {
            IapResponder responder = Singleton<IabManager>.Instance.RestorePurchases();
            responder.Error += PurchaseError;
            return responder;
        }

        public void CreditCrystals(int crystals)
        {
            levelManager.CreditCrystals(crystals);
            // Copies the new balance into the root context so the menus show it.
            ViewModel.context.Crystals = levelManager.Account.Crystals;
        }

        public void UnlockEverything()
        {
            levelManager.UnlockEverything();
        }

        public void DeleteSaved()
        {
            levelManager.DeleteSaved();
            // Clears the galaxy pick so it follows the reset current level. The crystals, galaxies
            // and suits are then rebuilt from the wiped data.
            galaxyId = null;
            ViewModel.context.Crystals = levelManager.Account.Crystals;
            ViewModel.context.GalaxyMenu.UpdateGalaxies();
            ViewModel.context.SuitMenu.UpdateSuits();
        }

        public void ShowAd()
        {
            Singleton<AdvertisingManager>.Instance.ShowInterstitial(levelManager.CurrentLevel.Level);
        }

        public void TriggerQuestionCheckpoints()
        {
            CustomEvent checkpoint = new CustomEvent("QuestionCheckpoint");
            checkpoint.IsCheckpoint = true;
            Singleton<AnalyticsManager>.Instance.LogEvent(checkpoint);
        }

        private void OnAdsEnabledChanged(object sender, System.EventArgs e)
        {
            // Both the settings toggle and the main menu's remove-ads button follow the saved
            // setting.
            ViewModel.context.SettingsMenu.AdsEnabled = AdsEnabled;
            ViewModel.context.MainMenu.RemoveAdsVisible = AdsEnabled;
        }

        private void PurchaseError(string message)
        {
            // Shows a native Android alert with the message the purchase service returned.
            EtceteraAndroid.showAlert("Purchase Error", message, "OK");
        }
    }
}
