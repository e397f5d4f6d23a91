/*
 * Context for the main menu. Navigation is done by assigning root.SelectedMenu; Play waits until
 * the menu's transition has completed. A settings panel is driven by the ShowSettings and
 * SettingsVisible flags, which are reset whenever the menu transitions off. Store purchases raise
 * loading flags that stay on until the responder reports Complete. Quality toggling goes through
 * the QualityManager singleton, and Quality is refreshed afterwards. On Android, Back opens an
 * exit prompt whose event handlers stay subscribed only while it is showing.
 */
using UnityEngine;

namespace Valtatro.Golf.GUI.Menu
{
    using EZData;
    
    public class MainMenu : Menu
    {
        private Root root;
		/// <summary>
		/// True from the moment the exit alert is shown until one of its callbacks fires. It
		/// prevents a second alert and a second set of event subscriptions.
		/// </summary>
		private bool prompting;
        
        public MainMenu(Root root)
        {
            this.root = root;
			// Fills Quality at construction so the bound label has a value before the first
			// toggle.
			UpdateQualityProperty();
        }
		
		/* ShowSettings property. */
		private readonly Property<bool> _privateShowSettingsProperty = new Property<bool>();
		public Property<bool> ShowSettingsProperty
		{ get { return _privateShowSettingsProperty; } }
		public bool ShowSettings { get { return ShowSettingsProperty.GetValue(); } set { ShowSettingsProperty.SetValue(value); } }
		
		/* SettingsVisible property. */
		private readonly Property<bool> _privateSettingsVisibleProperty = new Property<bool>();
		public Property<bool> SettingsVisibleProperty
		{ get { return _privateSettingsVisibleProperty; } }
		public bool SettingsVisible { get { return SettingsVisibleProperty.GetValue(); } set { SettingsVisibleProperty.SetValue(value); } }
		
		/**
		* RemoveAdsVisible EZData property.
		*/
		private readonly Property<bool> _privateRemoveAdsVisibleProperty = new Property<bool>();
		public Property<bool> RemoveAdsVisibleProperty
		{
			get { return _privateRemoveAdsVisibleProperty; }
		}
		public bool RemoveAdsVisible
		{
			get { return RemoveAdsVisibleProperty.GetValue(); }
			set { RemoveAdsVisibleProperty.SetValue(value); }
		}
		
		/**
		* RemoveAdsLoading EZData property.
		*/
		private readonly Property<bool> _privateRemoveAdsLoadingProperty = new Property<bool>();
		public Property<bool> RemoveAdsLoadingProperty
		{
			get { return _privateRemoveAdsLoadingProperty; }
		}
		public bool RemoveAdsLoading
		{
			get { return RemoveAdsLoadingProperty.GetValue(); }
			set { RemoveAdsLoadingProperty.SetValue(value); }
		}
		
		/**
		* RestorePurchasesLoading EZData property.
		*/
		private readonly Property<bool> _privateRestorePurchasesLoadingProperty = new Property<bool>();
		public Property<bool> RestorePurchasesLoadingProperty
		{
			get { return _privateRestorePurchasesLoadingProperty; }
		}
		public bool RestorePurchasesLoading
		{
			get { return RestorePurchasesLoadingProperty.GetValue(); }
			set { RestorePurchasesLoadingProperty.SetValue(value); }
		}
		
		/**
		* Quality EZData property.
		*/
		private readonly Property<string> _privateQualityProperty = new Property<string>();
		public Property<string> QualityProperty
		{
			get { return _privateQualityProperty; }
		}
		public string Quality
		{
			get { return QualityProperty.GetValue(); }
			set { QualityProperty.SetValue(value); }
		}
        
        /**
        * Go to galaxy menu.
        */
        public void Play()
        {
            // Presses made while the menu is still transitioning are dropped, not queued.
            if (!TransitionComplete)
                return;

            root.SelectedMenu = root.GalaxyMenu;
        }
        
		/**
		* Go to suit menu.
		*/
		public void Suit()
		{
			root.SelectedMenu = root.SuitMenu;
		}
		
        /**
        * Go to settings menu.
        */
        public void Settings()
        {
            root.SelectedMenu = root.SettingsMenu;
        }
		
		/**
		* Toggle a settings menu.
		*/
		public void ToggleSettings()
		{
			// Opening sets both flags, but closing through this toggle clears only ShowSettings.
			// SettingsVisible stays true until HideSettings or a transition off clears it. For
			// example, toggling twice leaves ShowSettings false and SettingsVisible true.
			ShowSettings = !ShowSettings;
			if (ShowSettings)
			{
				SettingsVisible = true;
			}
		}
		
		/**
		* Hide settings menu.
		*/
		public void HideSettings()
		{
			SettingsVisible = false;
		}
		
		/**
		* Hide the settings menu.
		*/
		public override void SetTransitionOff(bool newValue, Menu fromMenu, Menu toMenu)
		{
			// Leaving the menu always closes the settings panel, whatever state the toggles were
			// in.
			base.SetTransitionOff(newValue, fromMenu, toMenu);
			ShowSettings = false;
			SettingsVisible = false;
		}
		
		/**
		* Use the suit menu's exit duration when coming from it.
		*/
		public override float GetTransitionDuration(Menu fromMenu)
		{
			if (fromMenu.GetType() == typeof(SuitMenu))
			{
				// Coming back from the suit menu uses that menu's own exit timing so the two
				// transitions line up; every other source uses 2 seconds.
				return ((SuitMenu)fromMenu).GetExitTransitionDuration(this);
			}
			
			// normally, how long the transition on/off takes
			return 2f;
		}


        /**
         * Restore purchases.
         */
        public void RestorePurchases()
        {
			// A null responder means no request is running, so the loading flag is left untouched.
			// Otherwise Complete clears the flag and Success additionally shows a confirmation
			// alert.
			IapResponder responder = root.Model.RestorePurchases();
			if (responder != null)
			{
				RestorePurchasesLoading = true;
				responder.Complete += new IapResponder.NotifyComplete(RestorePurchasesComplete);
				responder.Success += new IapResponder.NotifySuccess(RestorePurchasesSuccess);
			}
        }
		
		/**
		* Remove ads.
		*/
		public void RemoveAds()
		{
			IapResponder responder = root.Model.RemoveAds();
			if (responder != null)
			{
				RemoveAdsLoading = true;
				// Only Complete is observed, so RemoveAdsLoading clears whether or not the
				// purchase succeeded.
				responder.Complete += new IapResponder.NotifyComplete(RemoveAdsComplete);
			}
		}
		
		/**
		* Toggle quality.
		*/
		public void ToggleQuality()
		{
			Singleton<Quality.QualityManager>.Instance.ToggleSpecifiedQuality();
			UpdateQualityProperty();
		}
		
		/**
		* When back is pressed, prompt the user to see if they want to close the game.
		*/
		public override void Back()
		{
			// On other platforms Back does nothing. On Android it first closes an open settings
			// panel; only when settings are hidden does it ask to exit.
			if (Application.platform == RuntimePlatform.Android)
			{	
				if (ShowSettings)
				{
					ToggleSettings();
				}
				else
				{
					PromptUserToExit();
				}
			}
		}
		
		/**
		* IAP for removing ads completed.
		*/
		private void RemoveAdsComplete()
		{
			RemoveAdsLoading = false;
		}
		
		/**
		* IAP for restoring purchases completed.
		*/
		private void RestorePurchasesComplete()
		{
			RestorePurchasesLoading = false;
		}
		
		/**
		* IAP for restoring purchases succeeded.
		*/
		private void RestorePurchasesSuccess(string message)
		{
			EtceteraAndroid.showAlert("Purchases Restored", "Your purchases have been restored.", "OK");
		}
		
		/**
		* Update quality property.
		*/
		private void UpdateQualityProperty()
		{
			this.Quality = Singleton<Quality.QualityManager>.Instance.SpecifiedQualityName;
		}
		
		/**
		* Attempt to prompt the user.
		*/
		private void PromptUserToExit()
		{
			if (prompting)
				return;
			
			// Handlers are attached before the alert is shown so that no response is missed.
			// OnExitPromptFinished detaches them again.
			EtceteraAndroidManager.alertButtonClickedEvent += OnExitPromptButton;
			EtceteraAndroidManager.alertCancelledEvent += OnExitPromptCancelled;
			EtceteraAndroid.showAlert("Exit game?", "Are you sure you wish to exit the game?", "Yes", "No");
			prompting = true;
		}
		
		/**
		* Callback for the exit prompt.
		*/
		private void OnExitPromptButton(string button)
		{
			OnExitPromptFinished();
			
			// Compared against the button label passed to showAlert above, so the two strings must
			// change together.
			if (button == "Yes")
			{
				Application.Quit();
			}
		}
		
		/**
		* Callback for a cancelled exit prompt.
		*/
		private void OnExitPromptCancelled()
		{
			OnExitPromptFinished();
		}
		
		/**
		* Stop listening to the exit prompt.
		*/
		private void OnExitPromptFinished()
		{
			// Runs for both the button and the cancel paths, so the handlers never pile up across
			// repeated prompts.
			EtceteraAndroidManager.alertButtonClickedEvent -= OnExitPromptButton;
			EtceteraAndroidManager.alertCancelledEvent -= OnExitPromptCancelled;
			prompting = false;
		}
    }
}
