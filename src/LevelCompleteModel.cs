/*
 * Runs the level-complete screen. Start subscribes to the level manager's completion event.
 * OnLevelComplete fills the bound context with time, score and record flags, and Show runs
 * ShowDelaySeconds later to set the crystal totals and reveal the screen. Menu and LoadNextLevel
 * hide the screen, mark the level manager as loading and show an interstitial ad. The matching
 * completion handler then unsubscribes itself, clears the loading flag and loads the menu or the
 * next level.
 */
using System;
using UnityEngine;
using Valtatro.Golf.GUI.LevelComplete;

public class LevelCompleteModel : Singleton<LevelCompleteModel>, ILevelCompleteModel
{
    public LevelCompleteViewModel ViewModel { get; set; }

    /// <summary>
    /// Seconds that Invoke waits after completion before Show runs.
    /// </summary>
    public int ShowDelaySeconds = 5;

	private GameManager gameManager;
	private LevelManager levelManager;

    public void Start()
    {
		gameManager = Singleton<GameManager>.Instance;
		levelManager = Singleton<LevelManager>.Instance;
        Singleton<LevelManager>.Instance.LevelComplete += OnLevelComplete;
    }

    public void Menu()
    {
        ViewModel.context.Visible = false;
        levelManager.IsLoading = true;
        // Subscribed per request and removed in the handler, so each interstitial triggers one
        // menu load.
        Singleton<AdvertisingManager>.Instance.InterstitialComplete += OnLoadMenuInterstitialComplete;
        Singleton<AdvertisingManager>.Instance.ShowInterstitial(levelManager.CurrentLevel.Level);
    }

    void OnLoadMenuInterstitialComplete(object sender, EventArgs e)
    {
        levelManager.IsLoading = false;
        Singleton<AdvertisingManager>.Instance.InterstitialComplete -= OnLoadMenuInterstitialComplete;
        Singleton<LevelManager>.Instance.LoadLevelMenu();
    }

    public void Retry()
    {
        ViewModel.context.Visible = false;

        levelManager.RetryCurrentLevel();
    }

    public void LoadNextLevel()
    {
        ViewModel.context.Visible = false;

        // On the last level the main menu loads at once, without an interstitial.
        if (levelManager.IsLastLevel())
        {
            levelManager.LoadMainMenu();   
        }
        else
        {
            // NextLevel stays true until the completion handler reaches its branch that loads the
            // next level directly.
            Singleton<PlaySession>.Instance.NextLevel = true;
            levelManager.IsLoading = true;
            Singleton<AdvertisingManager>.Instance.InterstitialComplete += OnLoadNextLevelInterstitialComplete;
            Singleton<AdvertisingManager>.Instance.ShowInterstitial(levelManager.CurrentLevel.Level);
        }
    }

    void OnLoadNextLevelInterstitialComplete(object sender, EventArgs e)
    {
        levelManager.IsLoading = false;
        Singleton<AdvertisingManager>.Instance.InterstitialComplete -= OnLoadNextLevelInterstitialComplete;

        // If there is no next level. Return to level selection.
        PlayerLevel nextLevel = Singleton<LevelManager>.Instance.GetNextLevel();
        // Goes to the level menu when there is no next level or when it belongs to another galaxy;
        // only a next level in the same galaxy loads directly.
        if (nextLevel == null || nextLevel.Level.GalaxyId != levelManager.CurrentLevel.Level.GalaxyId)
        {
            levelManager.LoadLevelMenu();
        }
        else
        {
            Singleton<PlaySession>.Instance.NextLevel = false;
            levelManager.LoadNextLevel();
        }
    }

    public void OnLevelComplete(object sender, EventArgs e)
    {
		// The cast throws if the event args are not LevelScoreEventArgs.
		LevelScore score = ((LevelScoreEventArgs)e).Score;

		int tMinusSeconds = score.TMinus;

		ViewModel.context.TMinus = tMinusSeconds;
		ViewModel.context.TMinusTweened = tMinusSeconds;
		ViewModel.context.UpdateTMinusText ();

		ViewModel.context.LevelName = levelManager.CurrentLevel.Level.Name.ToLower ();

		int tMinusBonus = gameManager.LocalPlayer.ScoreComposition [ScoreType.TMinus];
		// The shown score leaves out the time bonus, which appears separately. For example, a
		// score of 1500 with a TMinus bonus of 300 shows 1200 and 300.
		int scoreAddition = score.Score - tMinusBonus;
		ViewModel.context.ScoreTweened = scoreAddition;
		ViewModel.context.Score = ViewModel.context.ScoreTweened;
		ViewModel.context.TMinusScore = tMinusBonus;

        // Records are flagged only when the level has more than one stored score, so a first
        // completion is never marked as new; the match uses == against the stored best.
        ViewModel.context.IsNewHighscore = levelManager.CurrentLevel.Scores.Count > 1 && levelManager.CurrentLevel.BestScore == score;
        ViewModel.context.IsNewBestTMinus = levelManager.CurrentLevel.Scores.Count > 1 && levelManager.CurrentLevel.BestTMinus == score;

        ViewModel.context.UpdateTotalCrystalsPosition();

        // Invoke finds Show by name.
        Invoke("Show", ShowDelaySeconds);
    }

    void Show()
    {
        // Update the crystal list before we show the root element
        ViewModel.context.OldCrystals = gameManager.LocalPlayer.OldCrystals;
        ViewModel.context.Crystals = gameManager.LocalPlayer.Crystals;

        int crystalAdd = gameManager.LocalPlayer.Crystals - gameManager.LocalPlayer.OldCrystals;
        int totalCrystals = levelManager.Account.Crystals;
        // The total is lowered by the crystals newly won, so the display starts from the total
        // before this level's gain. For example, account 20, old 1 and now 3 give 18, while no
        // gain leaves 20.
        if (crystalAdd > 0)
            totalCrystals = levelManager.Account.Crystals - crystalAdd;

        ViewModel.context.TotalCrystalsTweened = totalCrystals;
        ViewModel.context.TotalCrystals = totalCrystals;

        // Ensure we have the required number of Crystals
        if (ViewModel.context.CrystalList.Count == 0)
        {
            for(int i = 0; i < 5; i++)
            {
                Valtatro.Golf.GUI.LevelComplete.Crystal crystal = new Valtatro.Golf.GUI.LevelComplete.Crystal ();
                // Crystals below the old count start in state 1 and the rest in 0, so OldCrystals
                // 2 gives states 1,1,0,0,0. RootContext lets each crystal report CrystalDisplayed
                // back. An existing list is kept as it is.
                crystal.State = i < ViewModel.context.OldCrystals ? 1 : 0;
                crystal.RootContext = ViewModel.context;
                ViewModel.context.CrystalList.Add(crystal);
            }
        }

        ViewModel.context.Visible = true;
    }
}
