/*
 * Holds the bindable values of the level-complete screen and derives two of them from animated
 * counters. The constructor hooks the OnChange events of TMinusTweened and TotalCrystalsTweened,
 * so each new tweened value rewrites the time text and re-centres the crystal total.
 * CrystalDisplayed is called once per crystal slot shown, and raises TotalCrystals only for the
 * slots gained in this run. The Menu, Retry and LoadNextLevel commands go straight to the model
 * given at construction.
 */
using System;
using EZData;
using UnityEngine;

namespace Valtatro.Golf.GUI.LevelComplete
{
    /// <summary>
    /// NData context of the level-complete screen: the run's score and time bonus, the crystal
    /// slots, the account's crystal total and the best flags. Commands go to ILevelCompleteModel.
    /// </summary>
    public class Root : Context
    {
        private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
        private readonly Property<string> _privateLevelNameProperty = new Property<string>();
        private readonly Property<int> _privateScoreProperty = new Property<int>();
        /// <summary>
        /// ScoreTweened has no handler here; only TMinusTweened and TotalCrystalsTweened drive
        /// other properties.
        /// </summary>
        private readonly Property<int> _privateScoreTweenedProperty = new Property<int>();
        private readonly Property<int> _privateTMinusScoreProperty = new Property<int>();
        private readonly Property<int> _privateTMinusProperty = new Property<int>();
        private readonly Property<int> _privateTMinusTweenedProperty = new Property<int>();
        private readonly Property<string> _privateTMinusTextProperty = new Property<string>();
        private readonly Property<bool> _privateIsNewHighscoreProperty = new Property<bool>();
        private readonly Property<bool> _privateIsNewBestTMinusProperty = new Property<bool>();
        private readonly Property<int> _privateOldCrystalsProperty = new Property<int>();
        private readonly Property<int> _privateCrystalsProperty = new Property<int>();
        private readonly Property<int> _privateTotalCrystalsProperty = new Property<int>();
        private readonly Property<int> _privateTotalCrystalsTweenedProperty = new Property<int>();
        private readonly Property<Vector3> _privateTotalCrystalsPositionProperty = new Property<Vector3>();
        /// <summary>
        /// The slots whose display is counted by CrystalDisplayed.
        /// </summary>
        private readonly Collection<Crystal> _privateCrystalList = new Collection<Crystal>(false);

        private ILevelCompleteModel Model;
        /// <summary>
        /// Counts CrystalDisplayed calls. It is private and nothing in this class resets it, so one
        /// Root counts a single screen's worth of slots.
        /// </summary>
        private int crystalsDisplayed;

        /// <summary>
        /// Width of one digit of the crystal total, which stays centred as it grows.
        /// </summary>
        private const float DigitWidth = 20f;

        public Root(ILevelCompleteModel model)
        {
            Model = model;
            // Without these subscriptions TMinusText and TotalCrystalsPosition would keep their
            // defaults while the tweened counters move.
            TMinusTweenedProperty.OnChange += UpdateTMinusText;
            TotalCrystalsTweenedProperty.OnChange += UpdateTotalCrystalsPosition;
        }

        public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
        public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

        public Property<string> LevelNameProperty { get { return _privateLevelNameProperty; } }
        public string LevelName { get { return LevelNameProperty.GetValue(); } set { LevelNameProperty.SetValue(value); } }

        public Property<int> ScoreProperty { get { return _privateScoreProperty; } }
        public int Score { get { return ScoreProperty.GetValue(); } set { ScoreProperty.SetValue(value); } }

        public Property<int> ScoreTweenedProperty { get { return _privateScoreTweenedProperty; } }
        public int ScoreTweened { get { return ScoreTweenedProperty.GetValue(); } set { ScoreTweenedProperty.SetValue(value); } }

        public Property<int> TMinusScoreProperty { get { return _privateTMinusScoreProperty; } }
        public int TMinusScore { get { return TMinusScoreProperty.GetValue(); } set { TMinusScoreProperty.SetValue(value); } }

        public Property<int> TMinusProperty { get { return _privateTMinusProperty; } }
        public int TMinus { get { return TMinusProperty.GetValue(); } set { TMinusProperty.SetValue(value); } }

        public Property<int> TMinusTweenedProperty { get { return _privateTMinusTweenedProperty; } }
        public int TMinusTweened { get { return TMinusTweenedProperty.GetValue(); } set { TMinusTweenedProperty.SetValue(value); } }

        public Property<string> TMinusTextProperty { get { return _privateTMinusTextProperty; } }
        public string TMinusText { get { return TMinusTextProperty.GetValue(); } set { TMinusTextProperty.SetValue(value); } }

        public Property<bool> IsNewHighscoreProperty { get { return _privateIsNewHighscoreProperty; } }
        public bool IsNewHighscore { get { return IsNewHighscoreProperty.GetValue(); } set { IsNewHighscoreProperty.SetValue(value); } }

        public Property<bool> IsNewBestTMinusProperty { get { return _privateIsNewBestTMinusProperty; } }
        public bool IsNewBestTMinus { get { return IsNewBestTMinusProperty.GetValue(); } set { IsNewBestTMinusProperty.SetValue(value); } }

        public Property<int> OldCrystalsProperty { get { return _privateOldCrystalsProperty; } }
        public int OldCrystals { get { return OldCrystalsProperty.GetValue(); } set { OldCrystalsProperty.SetValue(value); } }

        public Property<int> CrystalsProperty { get { return _privateCrystalsProperty; } }
        public int Crystals { get { return CrystalsProperty.GetValue(); } set { CrystalsProperty.SetValue(value); } }

        public Property<int> TotalCrystalsProperty { get { return _privateTotalCrystalsProperty; } }
        public int TotalCrystals { get { return TotalCrystalsProperty.GetValue(); } set { TotalCrystalsProperty.SetValue(value); } }

        public Property<int> TotalCrystalsTweenedProperty { get { return _privateTotalCrystalsTweenedProperty; } }
        public int TotalCrystalsTweened { get { return TotalCrystalsTweenedProperty.GetValue(); } set { TotalCrystalsTweenedProperty.SetValue(value); } }

        public Property<Vector3> TotalCrystalsPositionProperty { get { return _privateTotalCrystalsPositionProperty; } }
        public Vector3 TotalCrystalsPosition { get { return TotalCrystalsPositionProperty.GetValue(); } set { TotalCrystalsPositionProperty.SetValue(value); } }

        public Collection<Crystal> CrystalList { get { return _privateCrystalList; } }

        /// <summary>
        /// These commands add nothing of their own; what happens next is up to the
        /// ILevelCompleteModel.
        /// </summary>
        public void Menu()
        {
            Model.Menu();
        }

        public void Retry()
        {
            Model.Retry();
        }

        public void LoadNextLevel()
        {
            Model.LoadNextLevel();
        }

        public void UpdateTMinusText()
        {
            // Seconds are turned into ticks so TimeSpan can split them. For example, 125 seconds
            // gives Minutes 2 and Seconds 5, which is shown as "2:05".
            TimeSpan tMinusTimespan = new TimeSpan(TMinusTweened * TimeSpan.TicksPerSecond);
            // Minutes is only the minutes part of the TimeSpan, so the text reads as m:ss for
            // values under an hour.
            TMinusText = string.Format("{0}:{1:00}", tMinusTimespan.Minutes, tMinusTimespan.Seconds);
        }

        public void UpdateTotalCrystalsPosition()
        {
            // Counts the characters of the number as shown. For example, 150 has 3 digits.
            int digits = TotalCrystalsTweened.ToString().Length;
            // Shifts left half a digit for each digit past the first, so the number stays centred.
            // For example, 3 digits give x = -20 * 2 / 2 = -20, and 1 digit gives 0.
            TotalCrystalsPosition = new Vector3(-DigitWidth * (digits - 1) / 2f, 0, 0);
        }

        /// <summary>
        /// Each slot of a crystal gained in this run adds one to the total as it is shown.
        /// </summary>
        public void CrystalDisplayed()
        {
            // The slot index starts at 1. Slots up to OldCrystals were already in the total, so
            // only later slots add to it.
            crystalsDisplayed++;
            // Example: with OldCrystals 1 and Crystals 3, calls 2 and 3 add one each and calls 1,
            // 4 and 5 add none, so the total grows by 2. If Crystals is not above OldCrystals, the
            // total never grows.
            if (crystalsDisplayed > OldCrystals && crystalsDisplayed <= Crystals)
            {
                TotalCrystals++;
            }
        }
    }
}
