/*
 * Bindable data context for one entry in the level menu. Every piece of state is held in an EZData
 * Property<T>, with a plain C# wrapper that reads and writes through it. LevelMenu.UpdateLevels
 * takes these instances from root.Model.GetLevels, sets ParentMenu on each and adds them to its
 * Levels collection. From then on LevelMenu pushes selection, visibility and transition flags into
 * every level, and Play and Select route back through ParentMenu. Both of them therefore need
 * UpdateLevels to have run first.
 */
using UnityEngine;

/**
* Level menu item context.
*/
namespace Valtatro.Golf.GUI.Menu
{
	using EZData;
	
	public class Level : Context 
	{
		/// <summary>
		/// Only Root is set here; ParentMenu stays null until LevelMenu.UpdateLevels adopts this
		/// level, so Play and Select throw if called before that.
		/// </summary>
		public Level(Root root) 
			: base()
		{
			this.Root = root;
		}
		
		public Root Root { get; set; }
		/// <summary>
		/// Written by LevelMenu.UpdateLevels each time the level list is rebuilt; it is the back
		/// reference that Play and Select use.
		/// </summary>
		public LevelMenu ParentMenu;
		
		/**
		* Id EZData property.
		*/
		private readonly Property<string> _privateIdProperty = new Property<string>();
		public Property<string> IdProperty
		{
			get { return _privateIdProperty; }
		}
		/// <summary>
		/// Identifies the level to the model. LevelMenu compares it with GetCurrentLevelId to pick
		/// the initial selection, passes it to SelectLevel and LoadLevel, and matches it with
		/// Equals when marking the selected entry, so Id must be non-null once the level is in a
		/// menu.
		/// </summary>
		public string Id
		{
			get { return IdProperty.GetValue(); }
			set { IdProperty.SetValue(value); }
		}
		
		/**
		* Name EZData property.
		*/
		private readonly Property<string> _privateNameProperty = new Property<string>();
		public Property<string> NameProperty
		{
			get { return _privateNameProperty; }
		}
		public string Name
		{
			get { return NameProperty.GetValue(); }
			set { NameProperty.SetValue(value); }
		}
		
		/**
		* Crystals EZData property.
		*/
		private readonly Property<int> _privateCrystalsProperty = new Property<int>();
		public Property<int> CrystalsProperty
		{
			get { return _privateCrystalsProperty; }
		}
		public int Crystals
		{
			get { return CrystalsProperty.GetValue(); }
			set { CrystalsProperty.SetValue(value); }
		}
		
		/**
		* Selected EZData property.
		*/
		private readonly Property<bool> _privateSelectedProperty = new Property<bool>();
		public Property<bool> SelectedProperty
		{
			get { return _privateSelectedProperty; }
		}
		/// <summary>
		/// Set by LevelMenu.OnSelectionChanged whenever the collection's selection changes. It
		/// becomes true for every level whose Id equals the selected one's and false for the rest,
		/// so two levels sharing an Id would both show as selected.
		/// </summary>
		public bool Selected
		{
			get { return SelectedProperty.GetValue(); }
			set { SelectedProperty.SetValue(value); }
		}
		
		/**
		* TextureType EZData property.
		*/
		private readonly Property<int> _privateTextureTypeProperty = new Property<int>();
		public Property<int> TextureTypeProperty
		{
			get { return _privateTextureTypeProperty; }
		}
		public int TextureType 
		{
			get { return TextureTypeProperty.GetValue(); }
			set { TextureTypeProperty.SetValue(value); }
		}
		
		/**
		* TMinusText EZData property.
		*/
		private readonly Property<string> _privateTMinusTextProperty = new Property<string>();
		public Property<string> TMinusTextProperty
		{
			get { return _privateTMinusTextProperty; }
		}
		public string TMinusText
		{
			get { return TMinusTextProperty.GetValue(); }
			set { TMinusTextProperty.SetValue(value); }
		}
		
		/**
		* HasScore EZData property.
		*/
		private readonly Property<bool> _privateHasScoreProperty = new Property<bool>();
		public Property<bool> HasScoreProperty
		{
			get { return _privateHasScoreProperty; }
		}
		public bool HasScore
		{
			get { return HasScoreProperty.GetValue(); }
			set { HasScoreProperty.SetValue(value); }
		}
		
		/**
		* Score EZData property.
		*/
		private readonly Property<int> _privateScoreProperty = new Property<int>();
		public Property<int> ScoreProperty
		{
			get { return _privateScoreProperty; }
		}
		public int Score
		{
			get { return ScoreProperty.GetValue(); }
			set { ScoreProperty.SetValue(value); }
		}

		/* TransitionOn property. */
		private readonly Property<bool> _privateTransitionOnProperty = new Property<bool>();
		/// <summary>
		/// LevelMenu.SetTransitionOn writes this for every level on each call. It also writes
		/// exactly one of TransitionOnSelected or TransitionOnUnselected, depending on whether the
		/// level is the collection's SelectedItem at that moment.
		/// </summary>
		public Property<bool> TransitionOnProperty
		{ get { return _privateTransitionOnProperty; } }
		public bool TransitionOn { get { return TransitionOnProperty.GetValue(); } set { TransitionOnProperty.SetValue(value); } }
		
		/* TransitionOnSelected property. */
		private readonly Property<bool> _privateTransitionOnSelectedProperty = new Property<bool>();
		/// <summary>
		/// Only one of the Selected/Unselected pair is written per call, so the other keeps
		/// whatever value it held from an earlier transition.
		/// </summary>
		public Property<bool> TransitionOnSelectedProperty
		{ get { return _privateTransitionOnSelectedProperty; } }
		public bool TransitionOnSelected { get { return TransitionOnSelectedProperty.GetValue(); } set { TransitionOnSelectedProperty.SetValue(value); } }
		
		/* TransitionOnUnselected property. */
		private readonly Property<bool> _privateTransitionOnUnselectedProperty = new Property<bool>();
		public Property<bool> TransitionOnUnselectedProperty
		{ get { return _privateTransitionOnUnselectedProperty; } }
		public bool TransitionOnUnselected { get { return TransitionOnUnselectedProperty.GetValue(); } set { TransitionOnUnselectedProperty.SetValue(value); } }
		
		/* GalaxyTransitionOn property. */
		private readonly Property<bool> _privateGalaxyTransitionOnProperty = new Property<bool>();
		/// <summary>
		/// Written only when the transition starts or ends at a GalaxyMenu and neither end is a
		/// LoadingMenu. For the levels the loading flags take precedence, because LevelMenu checks
		/// them first with else-if, while LevelMenu's own menu-level flags can both be set.
		/// </summary>
		public Property<bool> GalaxyTransitionOnProperty
		{ get { return _privateGalaxyTransitionOnProperty; } }
		public bool GalaxyTransitionOn { get { return GalaxyTransitionOnProperty.GetValue(); } set { GalaxyTransitionOnProperty.SetValue(value); } }
		
		/* GalaxyTransitionOnSelected property. */
		private readonly Property<bool> _privateGalaxyTransitionOnSelectedProperty = new Property<bool>();
		public Property<bool> GalaxyTransitionOnSelectedProperty
		{ get { return _privateGalaxyTransitionOnSelectedProperty; } }
		public bool GalaxyTransitionOnSelected { get { return GalaxyTransitionOnSelectedProperty.GetValue(); } set { GalaxyTransitionOnSelectedProperty.SetValue(value); } }
		
		/* GalaxyTransitionOnUnselected property. */
		private readonly Property<bool> _privateGalaxyTransitionOnUnselectedProperty = new Property<bool>();
		public Property<bool> GalaxyTransitionOnUnselectedProperty
		{ get { return _privateGalaxyTransitionOnUnselectedProperty; } }
		public bool GalaxyTransitionOnUnselected { get { return GalaxyTransitionOnUnselectedProperty.GetValue(); } set { GalaxyTransitionOnUnselectedProperty.SetValue(value); } }
		
		/* LoadingTransitionOn property. */
		private readonly Property<bool> _privateLoadingTransitionOnProperty = new Property<bool>();
		/// <summary>
		/// Written when either end of the transition is a LoadingMenu, together with the matching
		/// Selected or Unselected variant, following the same selected-item split as TransitionOn.
		/// </summary>
		public Property<bool> LoadingTransitionOnProperty
		{ get { return _privateLoadingTransitionOnProperty; } }
		public bool LoadingTransitionOn { get { return LoadingTransitionOnProperty.GetValue(); } set { LoadingTransitionOnProperty.SetValue(value); } }
		
		/* LoadingTransitionOnSelected property. */
		private readonly Property<bool> _privateLoadingTransitionOnSelectedProperty = new Property<bool>();
		public Property<bool> LoadingTransitionOnSelectedProperty
		{ get { return _privateLoadingTransitionOnSelectedProperty; } }
		public bool LoadingTransitionOnSelected { get { return LoadingTransitionOnSelectedProperty.GetValue(); } set { LoadingTransitionOnSelectedProperty.SetValue(value); } }
		
		/* LoadingTransitionOnUnselected property. */
		private readonly Property<bool> _privateLoadingTransitionOnUnselectedProperty = new Property<bool>();
		public Property<bool> LoadingTransitionOnUnselectedProperty
		{ get { return _privateLoadingTransitionOnUnselectedProperty; } }
		public bool LoadingTransitionOnUnselected { get { return LoadingTransitionOnUnselectedProperty.GetValue(); } set { LoadingTransitionOnUnselectedProperty.SetValue(value); } }
		
		/* TransitionOff property. */
		private readonly Property<bool> _privateTransitionOffProperty = new Property<bool>();
		/// <summary>
		/// Mirrors the TransitionOn family: LevelMenu.SetTransitionOff sets this on every level and
		/// sets the Selected/Unselected and Galaxy/Loading variants by the same rules.
		/// </summary>
		public Property<bool> TransitionOffProperty
		{ get { return _privateTransitionOffProperty; } }
		public bool TransitionOff { get { return TransitionOffProperty.GetValue(); } set { TransitionOffProperty.SetValue(value); } }
		
		/* TransitionOffSelected property. */
		private readonly Property<bool> _privateTransitionOffSelectedProperty = new Property<bool>();
		public Property<bool> TransitionOffSelectedProperty
		{ get { return _privateTransitionOffSelectedProperty; } }
		public bool TransitionOffSelected { get { return TransitionOffSelectedProperty.GetValue(); } set { TransitionOffSelectedProperty.SetValue(value); } }
		
		/* TransitionOffUnselected property. */
		private readonly Property<bool> _privateTransitionOffUnselectedProperty = new Property<bool>();
		public Property<bool> TransitionOffUnselectedProperty
		{ get { return _privateTransitionOffUnselectedProperty; } }
		public bool TransitionOffUnselected { get { return TransitionOffUnselectedProperty.GetValue(); } set { TransitionOffUnselectedProperty.SetValue(value); } }
		
		/* GalaxyTransitionOff property. */
		private readonly Property<bool> _privateGalaxyTransitionOffProperty = new Property<bool>();
		public Property<bool> GalaxyTransitionOffProperty
		{ get { return _privateGalaxyTransitionOffProperty; } }
		public bool GalaxyTransitionOff { get { return GalaxyTransitionOffProperty.GetValue(); } set { GalaxyTransitionOffProperty.SetValue(value); } }
		
		/* GalaxyTransitionOffSelected property. */
		private readonly Property<bool> _privateGalaxyTransitionOffSelectedProperty = new Property<bool>();
		public Property<bool> GalaxyTransitionOffSelectedProperty
		{ get { return _privateGalaxyTransitionOffSelectedProperty; } }
		public bool GalaxyTransitionOffSelected { get { return GalaxyTransitionOffSelectedProperty.GetValue(); } set { GalaxyTransitionOffSelectedProperty.SetValue(value); } }
		
		/* GalaxyTransitionOffUnselected property. */
		private readonly Property<bool> _privateGalaxyTransitionOffUnselectedProperty = new Property<bool>();
		public Property<bool> GalaxyTransitionOffUnselectedProperty
		{ get { return _privateGalaxyTransitionOffUnselectedProperty; } }
		public bool GalaxyTransitionOffUnselected { get { return GalaxyTransitionOffUnselectedProperty.GetValue(); } set { GalaxyTransitionOffUnselectedProperty.SetValue(value); } }
		
		/* LoadingTransitionOff property. */
		private readonly Property<bool> _privateLoadingTransitionOffProperty = new Property<bool>();
		public Property<bool> LoadingTransitionOffProperty
		{ get { return _privateLoadingTransitionOffProperty; } }
		public bool LoadingTransitionOff { get { return LoadingTransitionOffProperty.GetValue(); } set { LoadingTransitionOffProperty.SetValue(value); } }
		
		/* LoadingTransitionOffSelected property. */
		private readonly Property<bool> _privateLoadingTransitionOffSelectedProperty = new Property<bool>();
		public Property<bool> LoadingTransitionOffSelectedProperty
		{ get { return _privateLoadingTransitionOffSelectedProperty; } }
		public bool LoadingTransitionOffSelected { get { return LoadingTransitionOffSelectedProperty.GetValue(); } set { LoadingTransitionOffSelectedProperty.SetValue(value); } }
		
		/* LoadingTransitionOffUnselected property. */
		private readonly Property<bool> _privateLoadingTransitionOffUnselectedProperty = new Property<bool>();
		public Property<bool> LoadingTransitionOffUnselectedProperty
		{ get { return _privateLoadingTransitionOffUnselectedProperty; } }
		public bool LoadingTransitionOffUnselected { get { return LoadingTransitionOffUnselectedProperty.GetValue(); } set { LoadingTransitionOffUnselectedProperty.SetValue(value); } }
		
		/* TransitionComplete property. */
		private readonly Property<bool> _privateTransitionCompleteProperty = new Property<bool>();
		/// <summary>
		/// Copied from LevelMenu.TransitionComplete by its OnTransitionCompleteChanged handler each
		/// time that property changes; it is not derived from the individual transition flags here.
		/// </summary>
		public Property<bool> TransitionCompleteProperty
		{ get { return _privateTransitionCompleteProperty; } }
		public bool TransitionComplete { get { return TransitionCompleteProperty.GetValue(); } set { TransitionCompleteProperty.SetValue(value); } }
		
		/* LevelsVisible property. */
		private readonly Property<bool> _privateLevelsVisibleProperty = new Property<bool>();
		/// <summary>
		/// Set by LevelMenu.OnLevelsVisibleChanged from root.LevelMenu.LevelsVisible after the list
		/// has been rebuilt when it turns true. That handler also sets LevelsVisibleSelected or
		/// LevelsVisibleUnselected depending on whether this level is the SelectedItem.
		/// </summary>
		public Property<bool> LevelsVisibleProperty
		{ get { return _privateLevelsVisibleProperty; } }
		public bool LevelsVisible { get { return LevelsVisibleProperty.GetValue(); } set { LevelsVisibleProperty.SetValue(value); } }
		
		/* LevelsVisibleSelected property. */
		private readonly Property<bool> _privateLevelsVisibleSelectedProperty = new Property<bool>();
		/// <summary>
		/// Only the selected level receives this value on a visibility change; the others get
		/// LevelsVisibleUnselected instead.
		/// </summary>
		public Property<bool> LevelsVisibleSelectedProperty
		{ get { return _privateLevelsVisibleSelectedProperty; } }
		public bool LevelsVisibleSelected { get { return LevelsVisibleSelectedProperty.GetValue(); } set { LevelsVisibleSelectedProperty.SetValue(value); } }
		
		/* LevelsVisibleUnselected property. */
		private readonly Property<bool> _privateLevelsVisibleUnselectedProperty = new Property<bool>();
		public Property<bool> LevelsVisibleUnselectedProperty
		{ get { return _privateLevelsVisibleUnselectedProperty; } }
		public bool LevelsVisibleUnselected { get { return LevelsVisibleUnselectedProperty.GetValue(); } set { LevelsVisibleUnselectedProperty.SetValue(value); } }
		
		/**
		* Play level.
		*/
		public void Play()
		{
			// LevelMenu.Play loads Levels.SelectedItem, not necessarily this instance, so to play
			// this level Select must have made it the selected item. If the menu is still
			// transitioning, the call is queued and retried rather than run at once.
			ParentMenu.Play();
		}
		
		
		/**
		* Select this level.
		*/
		public void Select()
		{
			// Matches by reference, not by Id. If this instance is not in the collection, nothing
			// is selected; the loop does not stop at the first match.
			for (int i = 0; i < ParentMenu.Levels.Count; i++) 
			{
				if (ParentMenu.Levels.GetItem(i) == this)
				{
					// SelectItem raises OnSelectionChange, which runs LevelMenu.OnSelectionChanged
					// to update every level's Selected flag and report the Id to
					// root.Model.SelectLevel.
					ParentMenu.Levels.SelectItem(i);
				}
			}
		}
	}
}
