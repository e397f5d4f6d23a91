/*
 * Data-binding context behind the HUD. Each value is an EZData property exposed twice: as a
 * Property object that views bind to, and as a plain wrapper that reads and writes through it.
 * HudModel writes values in, and the constructor links two tweened properties to formatters, so
 * changes to ScoreTweened and TMinusTweened rebuild ScoreFormatted and TMinusText. The crystal
 * list holds per-slot contexts whose states UpdateCrystalStates derives from ActiveCrystals and
 * Crystals. Button actions are forwarded to the IHudModel given to the constructor, and RemoveAds
 * tracks a purchase through RemoveAdsLoading.
 */
using System;
using EZData;
using Valtatro.Golf.GUI.HUD;

namespace Valtatro.Golf.GUI.HUD
{

    public class Root : Context
    {

        private readonly Property<bool> _privateVisibleProperty = new Property<bool>();

        private readonly Property<bool> _privatePausedProperty = new Property<bool>();

        private readonly Property<int> _privateCoinsProperty = new Property<int>();

        private readonly Property<int> _privateScoreProperty = new Property<int>();

        private readonly Property<int> _privateScoreTweenedProperty = new Property<int>();

        private readonly Property<string> _privateScoreFormattedProperty = new Property<string>();

        private readonly Property<int> _privateActiveCrystalsProperty = new Property<int>();

        private readonly Property<int> _privateCrystalsProperty = new Property<int>();

        private readonly Collection<Crystal> _privateCrystalList = new Collection<Crystal>(false);

        private readonly Property<string> _privateTMinusTextProperty = new Property<string>();

        private readonly Property<int> _privateTMinusProperty = new Property<int>();

        private readonly Property<int> _privateTMinusTweenedProperty = new Property<int>();

        private readonly Property<bool> _privateTMinusTweeningProperty = new Property<bool>();

        private readonly Property<float> _privateFramerateProperty = new Property<float>();

        private readonly Property<bool> _privateSuitButtonVisibleProperty = new Property<bool>();

        private readonly Property<bool> _privateRemoveAdsVisibleProperty = new Property<bool>();

        private readonly Property<string> _privateLevelNameProperty = new Property<string>();

        private readonly Property<bool> _privateLevelNameVisibleProperty = new Property<bool>();

        private readonly Property<bool> _privateRemoveAdsLoadingProperty = new Property<bool>();

        /// <summary>
        /// Target of all button actions; set once in the constructor.
        /// </summary>
        private IHudModel Model;

        public Root(IHudModel model)
        {
            Model = model;

            // Update the given render text if the Score is tweened
            ScoreTweenedProperty.OnChange += UpdateScore;
            // Likewise, each TMinusTweened change reformats TMinusText.
            TMinusTweenedProperty.OnChange += UpdateTMinus;
        }

        /// <summary>
        /// Views bind to the Property objects, and the plain properties read and write the same
        /// value. HudModel sets Visible to false on level failure, completion and loading, and to
        /// true in its delayed Show.
        /// </summary>
        public Property<bool> VisibleProperty
        {
            get
            {
                return _privateVisibleProperty;
            }
        }

        public bool Visible
        {
            get
            {
                return VisibleProperty.GetValue();
            }
            set
            {
                VisibleProperty.SetValue(value);
            }
        }

        public Property<bool> PausedProperty
        {
            get
            {
                return _privatePausedProperty;
            }
        }

        /// <summary>
        /// Mirrors the game's pause state; written in HudModel.UpdatePaused.
        /// </summary>
        public bool Paused
        {
            get
            {
                return PausedProperty.GetValue();
            }
            set
            {
                PausedProperty.SetValue(value);
            }
        }

        public Property<int> CoinsProperty
        {
            get
            {
                return _privateCoinsProperty;
            }
        }

        /// <summary>
        /// Coin count, copied from the local player whenever it changes.
        /// </summary>
        public int Coins
        {
            get
            {
                return CoinsProperty.GetValue();
            }
            set
            {
                CoinsProperty.SetValue(value);
            }
        }

        public Property<int> ScoreProperty
        {
            get
            {
                return _privateScoreProperty;
            }
        }

        /// <summary>
        /// Latest player score. Only ScoreTweened feeds the formatted text, so setting Score alone
        /// does not change ScoreFormatted.
        /// </summary>
        public int Score
        {
            get
            {
                return ScoreProperty.GetValue();
            }
            set
            {
                ScoreProperty.SetValue(value);
            }
        }

        public Property<int> ScoreTweenedProperty
        {
            get
            {
                return _privateScoreTweenedProperty;
            }
        }

        /// <summary>
        /// Source of ScoreFormatted: every change runs UpdateScore through the handler added in the
        /// constructor.
        /// </summary>
        public int ScoreTweened
        {
            get
            {
                return ScoreTweenedProperty.GetValue();
            }
            set
            {
                ScoreTweenedProperty.SetValue(value);
            }
        }

        public Property<string> ScoreFormattedProperty
        {
            get
            {
                return _privateScoreFormattedProperty;
            }
        }

        /// <summary>
        /// Padded score string with inline colour tags, built by UpdateScore.
        /// </summary>
        public string ScoreFormatted
        {
            get
            {
                return ScoreFormattedProperty.GetValue();
            }
            set
            {
                ScoreFormattedProperty.SetValue(value);
            }
        }

        public Property<int> ActiveCrystalsProperty
        {
            get
            {
                return _privateActiveCrystalsProperty;
            }
        }

        /// <summary>
        /// Number of crystals drawn as active; slots from this count up to Crystals are drawn as
        /// inactive.
        /// </summary>
        public int ActiveCrystals
        {
            get
            {
                return ActiveCrystalsProperty.GetValue();
            }
            set
            {
                ActiveCrystalsProperty.SetValue(value);
            }
        }

        public Property<int> CrystalsProperty
        {
            get
            {
                return _privateCrystalsProperty;
            }
        }

        /// <summary>
        /// Number of filled slots, active or inactive; any slot beyond this count is empty.
        /// </summary>
        public int Crystals
        {
            get
            {
                return CrystalsProperty.GetValue();
            }
            set
            {
                CrystalsProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Slot contexts; HudModel fills the list with five on first use, and UpdateCrystalStates
        /// walks every entry.
        /// </summary>
        public Collection<Crystal> CrystalList
        {
            get
            {
                return _privateCrystalList;
            }
        }

        public Property<string> TMinusTextProperty
        {
            get
            {
                return _privateTMinusTextProperty;
            }
        }

        /// <summary>
        /// Minutes and seconds text built by UpdateTMinus from TMinusTweened.
        /// </summary>
        public string TMinusText
        {
            get
            {
                return TMinusTextProperty.GetValue();
            }
            set
            {
                TMinusTextProperty.SetValue(value);
            }
        }

        public Property<int> TMinusProperty
        {
            get
            {
                return _privateTMinusProperty;
            }
        }

        /// <summary>
        /// Whole seconds left, written by HudModel when the game's countdown changes; the text
        /// follows TMinusTweened instead.
        /// </summary>
        public int TMinus
        {
            get
            {
                return TMinusProperty.GetValue();
            }
            set
            {
                TMinusProperty.SetValue(value);
            }
        }

        public Property<int> TMinusTweenedProperty
        {
            get
            {
                return _privateTMinusTweenedProperty;
            }
        }

        public int TMinusTweened
        {
            get
            {
                return TMinusTweenedProperty.GetValue();
            }
            set
            {
                TMinusTweenedProperty.SetValue(value);
            }
        }

        public Property<bool> TMinusTweeningProperty
        {
            get
            {
                return _privateTMinusTweeningProperty;
            }
        }

        public bool TMinusTweening
        {
            get
            {
                return TMinusTweeningProperty.GetValue();
            }
            set
            {
                TMinusTweeningProperty.SetValue(value);
            }
        }

        public Property<float> FramerateProperty
        {
            get
            {
                return _privateFramerateProperty;
            }
        }

        /// <summary>
        /// Average frames per second over HudModel's last interval.
        /// </summary>
        public float Framerate
        {
            get
            {
                return FramerateProperty.GetValue();
            }
            set
            {
                FramerateProperty.SetValue(value);
            }
        }

        public Property<bool> SuitButtonVisibleProperty
        {
            get
            {
                return _privateSuitButtonVisibleProperty;
            }
        }

        /// <summary>
        /// Shown from HudModel.Init until a level starts.
        /// </summary>
        public bool SuitButtonVisible
        {
            get
            {
                return SuitButtonVisibleProperty.GetValue();
            }
            set
            {
                SuitButtonVisibleProperty.SetValue(value);
            }
        }

        public Property<bool> RemoveAdsVisibleProperty
        {
            get
            {
                return _privateRemoveAdsVisibleProperty;
            }
        }

        /// <summary>
        /// True only when ads are enabled and the game is neither paused nor started.
        /// </summary>
        public bool RemoveAdsVisible
        {
            get
            {
                return RemoveAdsVisibleProperty.GetValue();
            }
            set
            {
                RemoveAdsVisibleProperty.SetValue(value);
            }
        }

        public Property<string> LevelNameProperty
        {
            get
            {
                return _privateLevelNameProperty;
            }
        }

        public string LevelName
        {
            get
            {
                return LevelNameProperty.GetValue();
            }
            set
            {
                LevelNameProperty.SetValue(value);
            }
        }

        public Property<bool> LevelNameVisibleProperty
        {
            get
            {
                return _privateLevelNameVisibleProperty;
            }
        }

        /// <summary>
        /// Shown only while the game is neither paused nor started.
        /// </summary>
        public bool LevelNameVisible
        {
            get
            {
                return LevelNameVisibleProperty.GetValue();
            }
            set
            {
                LevelNameVisibleProperty.SetValue(value);
            }
        }

        public Property<bool> RemoveAdsLoadingProperty
        {
            get
            {
                return _privateRemoveAdsLoadingProperty;
            }
        }

        /// <summary>
        /// True from a RemoveAds call that returns a responder until that responder reports
        /// Complete.
        /// </summary>
        public bool RemoveAdsLoading
        {
            get
            {
                return RemoveAdsLoadingProperty.GetValue();
            }
            set
            {
                RemoveAdsLoadingProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Button handlers forward to the model; Root keeps no game state of its own.
        /// </summary>
        public void Pause()
        {
            Model.Pause();
        }

        public void Resume()
        {
            Model.Resume();
        }

        public void SuitMenu()
        {
            Model.SuitMenu();
        }

        public void Menu()
        {
            Model.Menu();
        }

        /// <summary>
        /// Sets each slot from GetCrystalState, so the counts have no visible effect until the list
        /// is filled; an empty list does nothing.
        /// </summary>
        public void UpdateCrystalStates()
        {
            for(int i = 0; i < CrystalList.Count; i++)
            {
                CrystalList.GetItem(i).State = (int)GetCrystalState(i);
            }
        }

        public void UpdateTMinus()
        {
            // Tweened seconds become a TimeSpan. Minutes is its minutes component, and seconds are
            // padded to two digits, so 125 gives "2:05".
            TimeSpan tMinusTimespan = new TimeSpan(TMinusTweened * TimeSpan.TicksPerSecond);
            TMinusText = string.Format("{0}:{1:00}", tMinusTimespan.Minutes, tMinusTimespan.Seconds);
        }

        public void UpdateScore()
        {
            int score   = ScoreTweened;
            string scoreString = string.Empty;
            int scoreLength = 4;
            // Pads the score to four digits. A score of 57 gives zerosLength 2, so the string is
            // the shade tag, "00", the colour tag and "57". With five or more digits, zerosLength
            // is zero or less and both the shade tag and the zeros are skipped.
            int zerosLength = scoreLength - score.ToString().Length;

            if (zerosLength > 0)
            {
                scoreString += "[606060]"; // Score text shade 
            }

            for (int i = 0; i < zerosLength; i++)
            {
                scoreString += "0";
            }

            scoreString += "[FFFFFF]"; // Score text color
            scoreString += score.ToString();
            ScoreFormatted = scoreString;
        }

        /// <summary>
        /// Marks loading only when the model returns a responder; a null responder leaves the flag
        /// untouched.
        /// </summary>
        public void RemoveAds()
        {
            IapResponder responder = Model.RemoveAds();
            if (responder != null)
            {
                RemoveAdsLoading = true;
                responder.Complete += RemoveAdsComplete;
            }
        }

        void RemoveAdsComplete()
        {
            RemoveAdsLoading = false;
        }

        /// <summary>
        /// Slot i is active below ActiveCrystals, inactive below Crystals and otherwise empty. For
        /// example, ActiveCrystals 2 and Crystals 3 give active slots 0 and 1, inactive slot 2 and
        /// empty slots 3 and 4. If ActiveCrystals exceeds Crystals, active wins.
        /// </summary>
        CrystalState GetCrystalState(int i)
        {
            if (ActiveCrystals > i)
                return CrystalState.Active;

            if (Crystals > i)
                return CrystalState.Inactive;

            return CrystalState.Empty;
        }
    }
}
