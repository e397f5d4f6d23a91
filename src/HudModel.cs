/*
 * Drives the in-game HUD by reading game, level, player and settings state from singletons and
 * writing it into the bound Root context held by ViewModel, which HudViewModel assigns in its
 * Awake. Start caches the managers and schedules Show. Each Update averages a frame rate and
 * retries Init until a local player exists; Init then seeds the HUD values once and subscribes
 * handlers that push later changes. Root calls back into Pause, Resume, SuitMenu, Menu and
 * RemoveAds. The back button first pauses the game and then opens an exit prompt, whose native
 * alert events stay subscribed only while that prompt is open.
 */
using System;
using UnityEngine;
using Valtatro.Golf.GUI.HUD;

public class HudModel : MonoBehaviour, IHudModel
{
    public HudViewModel ViewModel { get; set; }

    /// <summary>
    /// Seconds between framerate updates. Start copies it into timeleft, so a change after Start
    /// applies from the next reset.
    /// </summary>
    public float FramerateUpdateInterval = 0.5f;
    private bool initComplete;
    /// <summary>
    /// Running sum of per-frame rates and the frame count since the last framerate update; both
    /// reset when timeleft runs out.
    /// </summary>
    private float accum = 0; 
    private int frames = 0; 
    private float timeleft; 
    private float fps; 
    /// <summary>
    /// Delay in seconds before Show first makes the HUD visible.
    /// </summary>
    private float initialShowDelay = 0.25f;

    private GameManager gameManager;
    private LevelManager levelManager;
    private SettingsManager settingsManager;
    /// <summary>
    /// Latch that lets Menu start the menu load only once; nothing in this class clears it.
    /// </summary>
    private bool menuLoading = false;
    /// <summary>
    /// True while the exit alert is open, which blocks a second alert and a second set of event
    /// subscriptions.
    /// </summary>
    private bool prompting = false;

    public void Start()
    {
        gameManager = Singleton<GameManager>.Instance;
        levelManager = Singleton<LevelManager>.Instance;
        settingsManager = Singleton<SettingsManager>.Instance;
        timeleft = FramerateUpdateInterval;

        // Invoke looks up Show by name, so renaming Show would stop the HUD from appearing without
        // a compile error.
        Invoke("Show", initialShowDelay);
    }

    public void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds this frame's rate scaled by timeScale. With the 0.5 s interval at a steady 60
        // frames per second and timeScale 1, about 30 frames add 60 each, giving accum 1800,
        // frames 30 and an average of 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if(timeleft <= 0.0)
        {
            fps = accum / frames;
            timeleft = FramerateUpdateInterval;
            accum = 0;
            frames = 0;

            ViewModel.context.Framerate = fps;
        }

        // Called every frame; it returns at once after the first successful run, or while there is
        // no local player.
        Init();
    }

    public void Pause()
    {
        gameManager.Pause();
    }

    public void Resume()
    {
        gameManager.Resume();
    }

    public void SuitMenu()
    {
        // Resumes first so the game is not still paused when the suit menu opens.
        if (gameManager.Game.Paused)
            gameManager.Resume();
        
        levelManager.SuitMenu();
    }

	public IapResponder RemoveAds()
    {
        // The responder is returned so Root.RemoveAds can follow its Complete event. Success
        // recomputes the button's visibility, and an error shows an alert.
        IapResponder responder = Singleton<IabManager>.Instance.RemoveAds();
        responder.Success += PurchaseSuccess;
        responder.Error += PurchaseError;

        return responder;
    }

    public void Menu()
    {
        if (menuLoading)
            return;

        levelManager.LoadLevelMenu();
        menuLoading = true;
    }

    public void HandleBackButton()
    {
        // Back presses do nothing once the game has ended. The first press pauses, and a press
        // while paused asks whether to leave the level.
        if (gameManager.Game.Ended)
            return;

        if (gameManager.Game.Paused)
            PromptUserToGoBack();
        else
            Pause();
    }

	private void PromptUserToGoBack() {
		if (prompting) {
			return;
		}
		// Handlers are attached just before the alert and removed in OnBackPromptFinished, so they
		// react only to this alert.
		EtceteraAndroidManager.alertButtonClickedEvent += OnBackPromptButton;
		EtceteraAndroidManager.alertCancelledEvent += OnBackPromptCancelled;
		EtceteraAndroid.showAlert("Exit level?", "Are you sure you wish to exit the current level?", "Yes", "No");
		prompting = true;
	}

	private void OnBackPromptButton(string button) {
		// Unsubscribes and clears prompting before acting, so a later prompt can open. Only the
		// exact label "Yes", matching the button text passed to showAlert, leaves the level: it
		// resumes the game and then loads the level menu.
		OnBackPromptFinished();
		if (button == "Yes") {
			Resume();
			Menu();
		}
	}

	private void OnBackPromptCancelled() {
		OnBackPromptFinished();
	}

	private void OnBackPromptFinished() {
		EtceteraAndroidManager.alertButtonClickedEvent -= OnBackPromptButton;
		EtceteraAndroidManager.alertCancelledEvent -= OnBackPromptCancelled;
		prompting = false;
	}

    void Show()
    {
        ViewModel.context.Visible = true;
    }

    private void Init()
    {
        if (initComplete)
            return;

        // Init stays incomplete until a local player exists, because the player events and counts
        // below need one; Update keeps retrying.
        if (gameManager.LocalPlayer == null)
            return;

        gameManager.Game.PauseChanged += OnPauseChanged;
        gameManager.LocalPlayer.CrystalsChanged += OnCrystalsChanged;
        gameManager.LocalPlayer.CoinsChanged += OnCoinsChanged;
        gameManager.LocalPlayer.ScoreChanged += OnScoreChanged;
        gameManager.Game.TMinusChanged += OnTMinusChanged;
        gameManager.Failed += OnLevelFail;
        levelManager.Loading += OnLevelLoading;
        levelManager.LevelStart += OnLevelStart;
        levelManager.LevelComplete += OnLevelComplete;

        settingsManager.Settings.AdsEnabledChanged += OnAdsEnabledChanged;

        ViewModel.context.LevelName = levelManager.CurrentLevel.Level.Name.ToLower();

        // Dividing ticks by ticks per second gives whole seconds and truncates, so 90.7 s becomes
        // 90.
        int tMinusSeconds = (int)(gameManager.Game.TMinus.Ticks / TimeSpan.TicksPerSecond);
        ViewModel.context.TMinusTweened = tMinusSeconds;
        ViewModel.context.TMinus = tMinusSeconds;
        // Sets the tweened and target values together and formats the text directly, so the text
        // matches the current countdown from the start.
        ViewModel.context.UpdateTMinus();

        UpdateCrystals();
        UpdateCoins();

        ViewModel.context.Score = gameManager.LocalPlayer.Score;
        ViewModel.context.ScoreTweened = gameManager.LocalPlayer.Score;
        ViewModel.context.UpdateScore();
        ViewModel.context.SuitButtonVisible = true;

        UpdateRemoveAdsVisible();
        UpdateLevelNameVisible();

        // Set only here, after every subscription above, so those subscriptions are made once.
        initComplete = true;
    }

    /// <summary>
    /// Level failure, level completion and level loading all hide the whole HUD.
    /// </summary>
    void OnLevelFail(object sender, EventArgs e)
    {
        ViewModel.context.Visible = false;
    }

    /// <summary>
    /// When a level starts, the suit button is hidden and the level name and remove-ads button are
    /// recomputed.
    /// </summary>
    void OnLevelStart(object sender, EventArgs e)
    {
        ViewModel.context.SuitButtonVisible = false;
        UpdateRemoveAdsVisible();
        UpdateLevelNameVisible();
    }

    void OnLevelComplete(object sender, EventArgs e)
    {
        ViewModel.context.Visible = false;
    }

    void OnLevelLoading(object sender, EventArgs e)
    {
        ViewModel.context.Visible = false;
    }

    void OnTMinusChanged(object sender, EventArgs e)
    {
        UpdateTMinus();
    }

    void UpdateTMinus()
    {
        if (ViewModel == null)
            return;

        ViewModel.context.TMinus = (int)(gameManager.Game.TMinus.Ticks / TimeSpan.TicksPerSecond);
    }

    void OnCrystalsChanged(object sender, EventArgs e)
    {
        UpdateCrystals();
    }

    void UpdateCrystals()
    {
        if (ViewModel == null)
            return;

        // Ensure we have the required number of Crystals
        if (ViewModel.context.CrystalList.Count == 0)
        {
            // The list is built only once, with five crystals in state 0; later calls only update
            // the counts.
            for(int i = 0; i < 5; i++)
            {
                Valtatro.Golf.GUI.HUD.Crystal crystal = new Valtatro.Golf.GUI.HUD.Crystal ();
                crystal.State = 0;
                ViewModel.context.CrystalList.Add(crystal);
            }
        }

        ViewModel.context.ActiveCrystals = gameManager.LocalPlayer.Crystals;
        // Crystals takes the larger of the current and previous counts. For example, 2 now and 4
        // before give ActiveCrystals 2 and Crystals 4, so Root marks slots 0 and 1 active, slots 2
        // and 3 inactive and slot 4 empty.
        ViewModel.context.Crystals = Math.Max(gameManager.LocalPlayer.Crystals, gameManager.LocalPlayer.OldCrystals);

        ViewModel.context.UpdateCrystalStates();
    }

    void OnCoinsChanged(object sender, EventArgs e)
    {
        UpdateCoins();
    }

    void UpdateCoins()
    {
        if (ViewModel == null)
            return;

        ViewModel.context.Coins = gameManager.LocalPlayer.Coins;
    }
        
    void OnScoreChanged(object sender, EventArgs e)
    {
        UpdateScore();
    }

    void UpdateScore()
    {
        if (ViewModel == null)
            return;

        ViewModel.context.Score = gameManager.LocalPlayer.Score;
    }

    void OnPauseChanged(object sender, EventArgs e)
    {
        UpdatePaused();
    }

    void UpdatePaused()
    {
        if (ViewModel == null)
            return;

        ViewModel.context.Paused = gameManager.Game.Paused;
        UpdateRemoveAdsVisible();
        UpdateLevelNameVisible();
    }

    /// <summary>
    /// The level name shows only while the game is neither paused nor started.
    /// </summary>
    void UpdateLevelNameVisible()
    {
        ViewModel.context.LevelNameVisible = !gameManager.Game.Paused && !gameManager.Game.Started;
    }

    /// <summary>
    /// The remove-ads button also needs ads enabled in settings. It is recomputed on pause changes,
    /// level start, purchase success and settings changes.
    /// </summary>
    void UpdateRemoveAdsVisible()
    {
        ViewModel.context.RemoveAdsVisible = Singleton<SettingsManager>.Instance.Settings.AdsEnabled && !gameManager.Game.Paused && !gameManager.Game.Started;
    }

    void PurchaseSuccess(string message)
    {
        UpdateRemoveAdsVisible();
    }

    void PurchaseError(string message)
    {
		EtceteraAndroid.showAlert("Purchase Error", message, "OK");
    }

    void OnAdsEnabledChanged(object sender, EventArgs e)
    {
        UpdateRemoveAdsVisible();
    }
}
