using UnityEngine;
using System.Collections.Generic;

namespace Valtatro.Golf.GUI.Menu
{
    using EZData;
    
    /// <summary>
    /// Level picker. Back and Play issued while the menu is still transitioning are deferred by
    /// re-invoking through the view model every 0.1 seconds until TransitionComplete is true.
    /// </summary>
    public class LevelMenu : Menu 
    {
        private Root root;
		/**
		* If a command is queued, we already queued a transition so don't try to do it twice.
		*/
		private bool commandQueued = false;
		
		/// <summary>
		/// These handlers are attached once per instance and never detached.
		/// </summary>
		public LevelMenu(Root root) 
        {
            this.root = root;
			// when the selection changes, notify the model we selected a new level
			Levels.OnSelectionChange += new SelectionChangeDelegate(OnSelectionChanged);
			// forward transition complete property to levels
			TransitionCompleteProperty.OnChange += new NotifyPropertyChanged(OnTransitionCompleteChanged);
			// forward levels visible to levels
			LevelsVisibleProperty.OnChange += new NotifyPropertyChanged(OnLevelsVisibleChanged);
        }
		
		/**
		* Levels property.
		*/
		private readonly Collection<Level> _privateLevels = new Collection<Level>(false);
		public Collection<Level> Levels
		{ get { return _privateLevels; } }
		
		/* NavPosition property. */
		private readonly Property<Vector3> _privateNavPositionProperty = new Property<Vector3>();
		public Property<Vector3> NavPositionProperty
		{ get { return _privateNavPositionProperty; } }
		public Vector3 NavPosition { get { return NavPositionProperty.GetValue(); } set { NavPositionProperty.SetValue(value); } }
		
		/* LoadingTransitionOn property. */
		private readonly Property<bool> _privateLoadingTransitionOnProperty = new Property<bool>();
		public Property<bool> LoadingTransitionOnProperty
		{ get { return _privateLoadingTransitionOnProperty; } }
		public bool LoadingTransitionOn { get { return LoadingTransitionOnProperty.GetValue(); } set { LoadingTransitionOnProperty.SetValue(value); } }
		
		/* GalaxyTransitionOn property. */
		private readonly Property<bool> _privateGalaxyTransitionOnProperty = new Property<bool>();
		public Property<bool> GalaxyTransitionOnProperty
		{ get { return _privateGalaxyTransitionOnProperty; } }
		public bool GalaxyTransitionOn { get { return GalaxyTransitionOnProperty.GetValue(); } set { GalaxyTransitionOnProperty.SetValue(value); } }

		/* LoadingTransitionOff property. */
		private readonly Property<bool> _privateLoadingTransitionOffProperty = new Property<bool>();
		public Property<bool> LoadingTransitionOffProperty
		{ get { return _privateLoadingTransitionOffProperty; } }
		public bool LoadingTransitionOff { get { return LoadingTransitionOffProperty.GetValue(); } set { LoadingTransitionOffProperty.SetValue(value); } }
		
		/* GalaxyTransitionOff property. */
		private readonly Property<bool> _privateGalaxyTransitionOffProperty = new Property<bool>();
		public Property<bool> GalaxyTransitionOffProperty
		{ get { return _privateGalaxyTransitionOffProperty; } }
		public bool GalaxyTransitionOff { get { return GalaxyTransitionOffProperty.GetValue(); } set { GalaxyTransitionOffProperty.SetValue(value); } }
		
		/* LevelsVisible property. */
		private readonly Property<bool> _privateLevelsVisibleProperty = new Property<bool>();
		public Property<bool> LevelsVisibleProperty
		{ get { return _privateLevelsVisibleProperty; } }
		public bool LevelsVisible { get { return LevelsVisibleProperty.GetValue(); } set { LevelsVisibleProperty.SetValue(value); } }
		
		/**
		* Go to settings menu.
		*/
		public void Settings()
		{
			root.SelectedMenu = root.SettingsMenu;
		}
		
        /**
        * Runs a queued back command, requeueing it while the menu is still transitioning.
        */
        public void QueuedBack()
        {
			if (!TransitionComplete) 
			{
				// commandQueued stays true here, so direct Back or Play calls keep being rejected
				// until this retry goes through.
				root.ViewModel.Invoke("LevelBack", 0.1f);
				return;
			}
			// Cleared before calling Back, or Back would treat this run as a duplicate and return.
			commandQueued = false;
			Back();
        }
		
		/**
		* If the menu is only partially visible, going back from it is queued
		* until the transition completes.
		*/
		public override void Back()
		{
			if (commandQueued)
			{
				Debug.Log("Command already queued.");
				return;
			}
			else if (!TransitionComplete) 
			{
				// The flag is shared by back and play, so while either is pending the other is
				// dropped.
				commandQueued = true;
				root.ViewModel.Invoke("LevelBack", 0.1f);
				return;
			}
			
			root.SelectedMenu = root.GalaxyMenu;
		}
		
		/**
        * Runs a queued play command, requeueing it while the menu is still transitioning.
        */
        public void QueuedPlay()
        {
			if (!TransitionComplete) 
			{
				root.ViewModel.Invoke("LevelPlay", 0.1f);
				return;
			}
			commandQueued = false;
			Play();
        }
		
		/**
		* Go to the selected level.
		*/
		public void Play()
		{
			// if a command is already queued, don't queue another one
			if (commandQueued)
			{
				Debug.Log("Command already queued.");
				return;
			}
			// if the menu hasn't finished transitioning on, queue the play command for later
			else if (!TransitionComplete) 
			{
				commandQueued = true;
				root.ViewModel.Invoke("LevelPlay", 0.1f);
				return;
			}
			
			Level selectedLevel = Levels.SelectedItem;
			// An empty list leaves nothing selected, so play is ignored.
			if (selectedLevel == null)
			{
				return;
			}
			
			// go to the loading menu
			root.SelectedMenu = root.LoadingMenu;
			// The loading menu is selected before the load is requested.
			root.Model.ViewModel.LoadLevel(selectedLevel.Id);
		}
		
		/**
		* Overrides the default transition duration,
		* because when returning from the loading menu we don't want
		* a wait while the levels transition on.
		*/
		public override float GetTransitionDuration(Menu fromMenu)
		{
			// Exact type match, so fromMenu must not be null. Returning from loading shows the
			// levels at once; everything else takes 1 second.
			if (fromMenu.GetType() == typeof(LoadingMenu))
			{
				return 0;
			}
			return 1f;
		}
		
		/**
		* Callback for when the levels visible toggle is triggered.
		*/
		public void SetLevelsVisible(Menu fromMenu, Menu toMenu, bool newValue)
		{
			LevelsVisible = newValue;
		}
		
		/**
		* Model has changed, update ourselves.
		*/
		public void UpdateLevels()
		{
			List<Level> levelContexts = root.Model.GetLevels();
			Levels.Clear();
			// -1 means the current level is not in the list. Index 0 is then selected, even when
			// the list is empty.
			int selectedIndex = -1;
			for (int i = 0; i < levelContexts.Count; i++)
			{
				Level level = levelContexts[i];
				level.ParentMenu = this;
				Levels.Add(level);
				// With duplicate Ids, the last match wins.
				if (level.Id == root.Model.GetCurrentLevelId())
				{
					selectedIndex = i;
				}
			}
			
			// if there was a current level, select it
			if (selectedIndex > -1)
			{
				Levels.SelectItem(selectedIndex);
			}
			else
			{
				// if not, select the first level
				Levels.SelectItem(0);
			}
			
			// nav stuff
			NavPosition = new Vector3(Levels.Count, Levels.Count, Levels.Count);
		}
		
		/**
		* Mark the newly selected level and tell the model about it.
		*/
		private void OnSelectionChanged()
		{
			Level selectedLevel = Levels.SelectedItem;
			if (selectedLevel == null)
			{
				return;
			}
			
			for (int i = 0; i < Levels.Count; i++)
			{
				Level level = Levels.GetItem(i);
				// Matching by Id rather than by reference means every level sharing the selected
				// Id is marked.
				if (level.Id.Equals(selectedLevel.Id))
				{
					level.Selected = true;
				}
				else
				{
					level.Selected = false;
				}
			}
			
			root.Model.SelectLevel(selectedLevel.Id);
		}
		
		/**
		* Send transition complete to levels.
		*/
		private void OnTransitionCompleteChanged()
		{
			if (Levels == null)
				return;
				
			for (int i = 0; i < Levels.Count; i++)
			{
				Level level = Levels.GetItem(i);
				level.TransitionComplete = TransitionComplete;
			}
		}
		
		private void OnLevelsVisibleChanged()
		{
			if (Levels == null)
				return;
			
			if (LevelsVisible)
			{
				// Rebuilding first lets the new Level objects receive the flags copied below.
				// UpdateLevels also triggers a selection change.
				UpdateLevels();
			}
			for (int i = 0; i < Levels.Count; i++)
			{
				Level level = Levels.GetItem(i);
				// Reads root.LevelMenu instead of this instance; the two agree only when
				// root.LevelMenu is this menu.
				level.LevelsVisible = root.LevelMenu.LevelsVisible;
				if (Levels.SelectedItem == level)
				{
					level.LevelsVisibleSelected = root.LevelMenu.LevelsVisible;
				}
				else
				{
					level.LevelsVisibleUnselected = root.LevelMenu.LevelsVisible;
				}
			}
		}
		
		/**
		* Sets the transition on property, being careful about which properties
		* need to be set for which menu transitions.
		*/
		public override void SetTransitionOn(bool newValue, Menu fromMenu, Menu toMenu)
		{
			// The base state is updated even when either menu is null and the rest is skipped.
			base.SetTransitionOn(newValue, fromMenu, toMenu);
			
			// need from and to properties to figure out which transitions are happening
			if (fromMenu == null || toMenu == null)
				return;
			
			// Exact type checks. At the menu level both flags can be set, but per level, loading
			// takes precedence over galaxy through the else-if.
			bool loading = fromMenu.GetType() == typeof(LoadingMenu) || toMenu.GetType() == typeof(LoadingMenu);
			bool galaxy = fromMenu.GetType() == typeof(GalaxyMenu) || toMenu.GetType() == typeof(GalaxyMenu);
			
			if (loading)
				LoadingTransitionOn = newValue;
			if (galaxy)
				GalaxyTransitionOn = newValue;

			if (Levels == null)
				return;
				
			for (int i = 0; i < Levels.Count; i++)
			{
				Level level = Levels.GetItem(i);
				level.TransitionOn = newValue;
				if (Levels.SelectedItem == level)
				{
					level.TransitionOnSelected = newValue;
				}
				else
				{
					level.TransitionOnUnselected = newValue;
				}
				if (loading)
				{
					level.LoadingTransitionOn = newValue;
					if (Levels.SelectedItem == level)
					{
						level.LoadingTransitionOnSelected = newValue;
					}
					else
					{
						level.LoadingTransitionOnUnselected = newValue;
					}
				}
				else if (galaxy)
				{
					level.GalaxyTransitionOn = newValue;
					if (Levels.SelectedItem == level)
					{
						level.GalaxyTransitionOnSelected = newValue;
					}
					else
					{
						level.GalaxyTransitionOnUnselected = newValue;
					}
				}
			}
		}

		/**
		* Sets the transition off property, being careful about which properties
		* need to be set for which menu transitions.
		*/
		public override void SetTransitionOff(bool newValue, Menu fromMenu, Menu toMenu)
		{
			base.SetTransitionOff(newValue, fromMenu, toMenu);
			
			// need from and to properties to figure out which transitions are happening
			if (fromMenu == null || toMenu == null)
				return;
			
			bool loading = fromMenu.GetType() == typeof(LoadingMenu) || toMenu.GetType() == typeof(LoadingMenu);
			// Same precedence as in SetTransitionOn: per level, a transition involving the loading
			// menu never sets the Galaxy flags.
			bool galaxy = fromMenu.GetType() == typeof(GalaxyMenu) || toMenu.GetType() == typeof(GalaxyMenu);
			
			if (loading)
				LoadingTransitionOff = newValue;
			if (galaxy)
				GalaxyTransitionOff = newValue;
			
			if (Levels == null)
				return;
				
			for (int i = 0; i < Levels.Count; i++)
			{
				Level level = Levels.GetItem(i);
				
				level.TransitionOff = newValue;
				if (Levels.SelectedItem == level)
				{
					level.TransitionOffSelected = newValue;
				}
				else
				{
					level.TransitionOffUnselected = newValue;
				}
				if (loading)
				{
					level.LoadingTransitionOff = newValue;
					if (Levels.SelectedItem == level)
					{
						level.LoadingTransitionOffSelected = newValue;
					}
					else
					{
						level.LoadingTransitionOffUnselected = newValue;
					}
				}
				else if (galaxy)
				{
					level.GalaxyTransitionOff = newValue;
					if (Levels.SelectedItem == level)
					{
						level.GalaxyTransitionOffSelected = newValue;
					}
					else
					{
						level.GalaxyTransitionOffUnselected = newValue;
					}
				}
			}
		}
    }
}
