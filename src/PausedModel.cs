/*
 * Backs the pause screen. It resumes, retries or returns to the menu through the game and level
 * managers. It reads and saves the mute settings, logging an analytics event on each change. It
 * copies the pause and mute state into the view model's context whenever the game's pause state
 * changes.
 */
using UnityEngine;
using Valtatro.Golf.GUI.Paused;

/// <summary>
/// The Paused Model sits upon the Paused GameObject and serves as 
/// a <see cref="IPausedModel"/> to provide pause operations through UI and
/// a view context through <see cref="PausedViewModel"/>.
/// </summary>
public class PausedModel : MonoBehaviour, IPausedModel 
{
    /// <summary>
    /// Assigned in Start. Mute and MusicMute read through it, so they must not be used before Start
    /// has run.
    /// </summary>
    private SettingsManager settingsManager;
    
    public PausedViewModel ViewModel { get; set; }
	
    public bool Mute
    {
        get
        {
            return this.settingsManager.Settings.Mute;
        }
        set 
        {
            // The analytics event is logged before the setting is stored and saved.
            var muteEvent 					= new MuteEvent();
            muteEvent.Mute 					= value;
            Singleton<AnalyticsManager>.Instance.LogEvent( muteEvent, false );
            this.settingsManager.Settings.Mute = value;
            this.settingsManager.Save();
        }
    }
	
    public bool MusicMute
    {
        get
        {
            return this.settingsManager.Settings.MusicMute;
        }
        set 
        {
            var muteMusicEvent				= new MusicMuteEvent();
            muteMusicEvent.Mute 			= value;
            Singleton<AnalyticsManager>.Instance.LogEvent( muteMusicEvent, false );
            this.settingsManager.Settings.MusicMute = value;
            this.settingsManager.Save();
        }
    }
    
    public void Start()
    {
        this.settingsManager = Singleton<SettingsManager>.Instance;
        
        var gameManager = Singleton<GameManager>.Instance;
		
        gameManager.Game.PauseChanged += OnPauseChanged;
    }
    
    public void Resume()
    {
        var gm = Singleton<GameManager>.Instance;
        gm.Resume();
    }
    
    public void Menu() 
    {
        // Resume runs before the level change so the next level does not start paused.
        Resume();
        Singleton<LevelManager>.Instance.LoadLevelMenu();
    }
    
    public void Retry()
    {
        Resume();
        Singleton<LevelManager>.Instance.RetryCurrentLevel();
    }
    
    private void OnPauseChanged( object sender, System.EventArgs e )
    {
        UpdatePaused();
    }
    
    private void UpdatePaused()
    {
        // Until a ViewModel is assigned, pause changes are ignored and nothing is copied.
        if( ViewModel == null )
        {
			return;
        }

        var gameManager = Singleton<GameManager>.Instance;
        this.ViewModel.context.Paused 		= gameManager.Game.Paused;
        this.ViewModel.context.Mute			= this.Mute;
        this.ViewModel.context.MusicMute 	= this.MusicMute;
    }
}
