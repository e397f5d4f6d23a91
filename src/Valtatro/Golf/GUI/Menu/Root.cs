using UnityEngine;
using EZData;
using System.Collections;
using System.Collections.Generic;
using Valtatro.Golf.GUI.Menu;

namespace Valtatro.Golf.GUI.Menu
{
    public class Root : EZData.Context
    {
        public IMenuModel Model;
        
        public MenuViewModel ViewModel;
    
        private List<IMenu> Menus;
        
        private string nextGalaxyId;
        private string nextLevelId;

        private bool useTouch;
		private bool useMouse;

        private bool isFiltering;
        
        private Menu _selectedMenu;
        private Menu CurrentMenu;
        private Menu PreviousMenu;
        
        public Root(IMenuModel model) : base()
        {
            Model = model;

            Menus = new List<IMenu>();
            MainMenu = new MainMenu(this);
            Menus.Add(MainMenu);
            SettingsMenu = new SettingsMenu(this);
            Menus.Add(SettingsMenu);
            LevelMenu = new LevelMenu(this);
            Menus.Add(LevelMenu);
            GalaxyMenu = new GalaxyMenu(this);
            Menus.Add(GalaxyMenu);
            LoadingMenu = new LoadingMenu(this);
            Menus.Add(LoadingMenu);
            SuitMenu = new SuitMenu(this);
            Menus.Add(SuitMenu);

            MenusVisibleProperty.OnChange += OnMenusVisibleChange;

            var platform = Application.platform;
            var isMobile = platform == RuntimePlatform.Android ||
                           platform == RuntimePlatform.IPhonePlayer;
            useMouse = !isMobile;
            useTouch = isMobile;
        }
        
        public MainMenu MainMenu { get; private set; }
        
        public SettingsMenu SettingsMenu { get; private set; }
        
        public GalaxyMenu GalaxyMenu { get; private set; }
        
        public LevelMenu LevelMenu { get; private set; }

        public LoadingMenu LoadingMenu { get; private set; }

        public SuitMenu SuitMenu { get; private set; }

        public Menu SelectedMenu {
            get {
                return _selectedMenu;
            }
            set {
                var fromMenu = _selectedMenu;
                var toMenu = value;
                if (value == LevelMenu)
                {
                    LevelMenu.SetLevelsVisible(fromMenu, toMenu, true);
                }
                if (_selectedMenu == null)
                {
                    _selectedMenu = value;
                    PreviousMenu = fromMenu;
                    CurrentMenu = toMenu;
                    UpdateMenuVisibility(fromMenu, _selectedMenu);
                    UpdateMenuTransitions(fromMenu, _selectedMenu);
                }
                else
                {
                    var duration = toMenu.GetTransitionDuration(fromMenu);
                    ViewModel.StartCoroutine(MenuTransition(fromMenu, toMenu, duration));
                    _selectedMenu = value;
                    PreviousMenu = fromMenu;
                    CurrentMenu = toMenu;
                }
            } 
        }

        private readonly EZData.Property<int> _privateCrystalsProperty = new EZData.Property<int>();
        public int Crystals
        {
            set
            {
                CrystalsProperty.SetValue(value);
            }
            get
            {
                return CrystalsProperty.GetValue();
            }
        }
        public EZData.Property<int> CrystalsProperty
        {
            get
            {
                return _privateCrystalsProperty;
            }
        }

        private readonly EZData.Property<Vector3> _privateCrystalsDigitPositioningProperty = new EZData.Property<Vector3>();
        public Vector3 CrystalsDigitPositioning
        {
            set
            {
                CrystalsDigitPositioningProperty.SetValue(value);
            }
            get
            {
                return CrystalsDigitPositioningProperty.GetValue();
            }
        }
        public EZData.Property<Vector3> CrystalsDigitPositioningProperty
        {
            get
            {
                return _privateCrystalsDigitPositioningProperty;
            }
        }

        private readonly EZData.Property<int> _privateCoinsProperty = new EZData.Property<int>();
        public int Coins
        {
            set
            {
                CoinsProperty.SetValue(value);
            }
            get
            {
                return CoinsProperty.GetValue();
            }
        }
        public EZData.Property<int> CoinsProperty
        {
            get
            {
                return _privateCoinsProperty;
            }
        }
        
        private readonly EZData.Property<float> _privateFramerateProperty = new EZData.Property<float>();
        public float Framerate
        {
            set
            {
                FramerateProperty.SetValue(value);
            }
            get
            {
                return FramerateProperty.GetValue();
            }
        }
        public EZData.Property<float> FramerateProperty
        {
            get
            {
                return _privateFramerateProperty;
            }
        }
        
        private readonly EZData.Property<bool> _privateMuteProperty = new EZData.Property<bool>();
        public bool Mute
        {
            set
            {
                MuteProperty.SetValue(value);

            }
            get
            {
                return MuteProperty.GetValue();

            }
        }
        public EZData.Property<bool> MuteProperty
        {
            get
            {
                return _privateMuteProperty;
            }
        }

        private readonly EZData.Property<bool> _privateMusicMuteProperty = new EZData.Property<bool>();
        public bool MusicMute
        {
            set
            {
                MusicMuteProperty.SetValue(value);

            }
            get
            {
                return MusicMuteProperty.GetValue();

            }
        }
        public EZData.Property<bool> MusicMuteProperty
        {
            get
            {
                return _privateMusicMuteProperty;
            }
        }

        private readonly EZData.Property<bool> _privateNextLevelStartProperty = new EZData.Property<bool>();
        public bool NextLevelStart
        {
            set
            {
                NextLevelStartProperty.SetValue(value);

            }
            get
            {
                return NextLevelStartProperty.GetValue();

            }
        }
        public EZData.Property<bool> NextLevelStartProperty
        {
            get
            {
                return _privateNextLevelStartProperty;
            }
        }

        private readonly EZData.Property<bool> _privateNextLevelEndProperty = new EZData.Property<bool>();
        public bool NextLevelEnd
        {
            set
            {
                NextLevelEndProperty.SetValue(value);

            }
            get
            {
                return NextLevelEndProperty.GetValue();

            }
        }
        public EZData.Property<bool> NextLevelEndProperty
        {
            get
            {
                return _privateNextLevelEndProperty;
            }
        }
        
        private readonly EZData.Property<bool> _privateNextGalaxyStartProperty = new EZData.Property<bool>();
        public bool NextGalaxyStart
        {
            set
            {
                NextGalaxyStartProperty.SetValue(value);

            }
            get
            {
                return NextGalaxyStartProperty.GetValue();

            }
        }
        public EZData.Property<bool> NextGalaxyStartProperty
        {
            get
            {
                return _privateNextGalaxyStartProperty;
            }
        }

        private readonly EZData.Property<bool> _privateNextGalaxyEndProperty = new EZData.Property<bool>();
        public bool NextGalaxyEnd
        {
            set
            {
                NextGalaxyEndProperty.SetValue(value);

            }
            get
            {
                return NextGalaxyEndProperty.GetValue();

            }
        }
        public EZData.Property<bool> NextGalaxyEndProperty
        {
            get
            {
                return _privateNextGalaxyEndProperty;
            }
        }

        private readonly EZData.Property<bool> _privateGalaxiesVisibleProperty = new EZData.Property<bool>();
        public bool GalaxiesVisible
        {
            set
            {
                GalaxiesVisibleProperty.SetValue(value);

            }
            get
            {
                return GalaxiesVisibleProperty.GetValue();

            }
        }
        public EZData.Property<bool> GalaxiesVisibleProperty
        {
            get
            {
                return _privateGalaxiesVisibleProperty;
            }
        }
        
        private readonly EZData.Property<bool> _privateTransitionActiveProperty = new EZData.Property<bool>();
        public bool TransitionActive
        {
            set
            {
                TransitionActiveProperty.SetValue(value);

            }
            get
            {
                return TransitionActiveProperty.GetValue();

            }
        }
        public EZData.Property<bool> TransitionActiveProperty
        {
            get
            {
                return _privateTransitionActiveProperty;
            }
        }

        private readonly EZData.Property<bool> _privateMenusVisibleProperty = new EZData.Property<bool>();
        public bool MenusVisible
        {
            set
            {
                MenusVisibleProperty.SetValue(value);
            }
            get
            {
                return MenusVisibleProperty.GetValue();
            }
        }
        public EZData.Property<bool> MenusVisibleProperty
        {
            get
            {
                return _privateMenusVisibleProperty;
            }
        }

        private readonly EZData.Property<bool> _privateCrystalsVisibleProperty = new EZData.Property<bool>();
        public bool CrystalsVisible
        {
            set
            {
                CrystalsVisibleProperty.SetValue(value);
            }
            get
            {
                return CrystalsVisibleProperty.GetValue();
            }
        }
        public EZData.Property<bool> CrystalsVisibleProperty
        {
            get
            {
                return _privateCrystalsVisibleProperty;
            }
        }

        private readonly EZData.Property<bool> _privateNextLevelAnimationActiveProperty = new EZData.Property<bool>();
        public bool NextLevelAnimationActive
        {
            set
            {
                NextLevelAnimationActiveProperty.SetValue(value);
            }
            get
            {
                return NextLevelAnimationActiveProperty.GetValue();
            }
        }
        public EZData.Property<bool> NextLevelAnimationActiveProperty
        {
            get
            {
                return _privateNextLevelAnimationActiveProperty;
            }
        }

        private readonly EZData.Property<Vector2> _privateLoadingBarScaleProperty = new EZData.Property<Vector2>();
        public Vector2 LoadingBarScale
        {
            set
            {
                LoadingBarScaleProperty.SetValue(value);
            }
            get
            {
                return LoadingBarScaleProperty.GetValue();
            }
        }
        public EZData.Property<Vector2> LoadingBarScaleProperty
        {
            get
            {
                return _privateLoadingBarScaleProperty;
            }
        }

        private readonly EZData.Property<Vector2> _privateLoadingBarPosProperty = new EZData.Property<Vector2>();
        public Vector2 LoadingBarPos
        {
            set
            {
                LoadingBarPosProperty.SetValue(value);
            }
            get
            {
                return LoadingBarPosProperty.GetValue();
            }
        }
        public EZData.Property<Vector2> LoadingBarPosProperty
        {
            get
            {
                return _privateLoadingBarPosProperty;
            }
        }

        public void ToggleMute() {
            Mute = !Mute;
            Model.Mute = Mute;
        }
        
        public void ToggleMusicMute() {
            MusicMute = !MusicMute;
            Model.MusicMute = MusicMute;
        }

        public void NextLevel(string galaxyId, string levelId)
        {
            StartNextLevelAnimation();
            nextLevelId = levelId;
            nextGalaxyId = galaxyId;

            NextLevelStart = true;
        }
        
        public void NextLevelStartComplete()
        {
            if (nextGalaxyId == Model.GetCurrentGalaxyId()) {
                SelectNextLevel();
            } else {
                SelectedMenu = GalaxyMenu;
                NextGalaxyStart = true;
            }
        }

        public void NextGalaxyStartComplete()
        {
            SelectNextGalaxy();
        }
        
        private void OnNextGalaxySelectionComplete(object sender, System.EventArgs e)
        {
            DraggableCameraSelectionBinding.Stable -= OnNextGalaxySelectionComplete;
            NextGalaxyEnd = true;
        }
        
        public void NextGalaxyEndComplete()
        {
            if (GalaxyMenu.Galaxies.SelectedItem.Locked) {
                StopNextLevelAnimation();
            } else {
                Model.NextLevelSelectComplete(nextGalaxyId, nextLevelId);
                StopNextLevelAnimation();
            }
        }
        
        private void OnNextLevelSelectionComplete(object sender, System.EventArgs e)
        {
            DraggableCameraSelectionBinding.Stable -= OnNextLevelSelectionComplete;
            NextLevelEnd = true;
        }

        public void NextLevelEndComplete()
        {
            StopNextLevelAnimation();
            Model.NextLevelSelectComplete(nextGalaxyId, nextLevelId);
            var level = LevelMenu.Levels.SelectedItem;
            if (level.Id != nextLevelId) {
                return;
            }
        }
        
        private void SelectNextGalaxy()
        {
            for (int i = 0; i < GalaxyMenu.Galaxies.Count; ++i) {
                var galaxy = GalaxyMenu.Galaxies.GetItem(i);
                if (galaxy.Id == nextGalaxyId) {
                    GalaxyMenu.Galaxies.SelectItem(i);
                    DraggableCameraSelectionBinding.Stable += OnNextGalaxySelectionComplete;
                }
            }
        }

        private void SelectNextLevel()
        {
            for (int i = 0; i < LevelMenu.Levels.Count; ++i) {
                var level = LevelMenu.Levels.GetItem(i);
                if (level.Id == nextLevelId) {
                    LevelMenu.Levels.SelectItem(i);
                    DraggableCameraSelectionBinding.Stable += OnNextLevelSelectionComplete;
                    return;
                }
            }
        }

        public void TimeoutNextLevelAnimation() {
            if (NextLevelAnimationActive == false) {
                return;
            }
            Debug.LogWarning("Next level animation did not complete within the expected timeframe");
            DraggableCameraSelectionBinding.Stable -= OnNextGalaxySelectionComplete;
            DraggableCameraSelectionBinding.Stable -= OnNextLevelSelectionComplete;
            StopNextLevelAnimation();
        }
        
        private void UpdateMenuVisibility(Menu fromMenu, Menu toMenu)
        {
            if (MenusVisible == false) {
                GalaxiesVisible = false;
                Model.TitleScreenVisible = false;
                foreach (Menu menu in Menus) {
                    menu.Visible = false;
                }
                return;
            }
            // Update visibility
            GalaxiesVisible = toMenu == LevelMenu || (toMenu == GalaxyMenu && GalaxyMenu.Unlocked.Visible == false);
            Model.TitleScreenVisible = toMenu == MainMenu;
            foreach (Menu menu in Menus) {
                if (menu == toMenu) {
                    menu.Visible = true;
                } else {
                    menu.Visible = false;
                }
            }
        }

        private void UpdateMenuTransitions(Menu fromMenu, Menu toMenu)
        {
            // Update menu transitions
            foreach (Menu menu in Menus) {
                if (menu != toMenu) {
                    menu.SetTransitionOn(false, fromMenu, toMenu);
                    menu.SetTransitionOff(false, fromMenu, toMenu);
                    menu.TransitionComplete = false;
                }
                menu.SetTransitionOff(false, fromMenu, toMenu);
            }
        }
        
        private IEnumerator MenuTransition(Menu fromMenu, Menu toMenu, float duration)
        {
            TransitionActive = true;

            // Play sound cue
            if (IsBack(fromMenu, toMenu)) {
                if (toMenu == MainMenu && fromMenu == GalaxyMenu) {
                    NGUITools.PlaySound(ViewModel.NavGalaxySound);
                } else {
                    NGUITools.PlaySound(ViewModel.NavBackSound);
                }
            } else {
                if (toMenu == GalaxyMenu && fromMenu == MainMenu) {
                    NGUITools.PlaySound(ViewModel.NavGalaxySound);
                } else {
                    NGUITools.PlaySound(ViewModel.NavSound);
                }
            }
            
            // Off Transition
            Model.MenuTransition(fromMenu, toMenu, MenuTransitionState.Start);
            fromMenu.SetTransitionOff(true, fromMenu, toMenu);
            yield return new WaitForSeconds(duration / 2f);
            Model.MenuTransition(fromMenu, toMenu, MenuTransitionState.Switch);
            UpdateMenuVisibility(fromMenu, toMenu);
            toMenu.SetTransitionOn(false, fromMenu, toMenu);
            toMenu.SetTransitionOn(true, fromMenu, toMenu);

            // On Transition
            yield return new WaitForSeconds(duration / 2f);
            UpdateMenuTransitions(fromMenu, toMenu);
            Model.MenuTransition(fromMenu, toMenu, MenuTransitionState.End);
            if (fromMenu == LevelMenu) {
                LevelMenu.SetLevelsVisible(fromMenu, toMenu, false);
            }
            yield return new WaitForSeconds(toMenu.GetTransitionCompleteDelay(fromMenu));
            toMenu.TransitionComplete = true;

            TransitionActive = false;
        }

        private bool IsBack(Menu fromMenu, Menu toMenu)
        {
            if (toMenu == MainMenu) {
                return true;
            }
            if (toMenu == GalaxyMenu && fromMenu == LevelMenu) {
                return true;
            }
            return false;
        }

        private void OnMenusVisibleChange() {
            UpdateMenuVisibility(PreviousMenu, CurrentMenu);
        }

        private void StartNextLevelAnimation() {
            NextLevelAnimationActive = true;
            DisableInput();
            ViewModel.Invoke("TimeoutNextLevelAnimation", 10);
        }

        private void StopNextLevelAnimation() {
            NextLevelAnimationActive = false;
            ViewModel.CancelInvoke("TimeoutNextLevelAnimation");
            EnableInput();
        }
        
        private void DisableInput()
        {
            #if (!UNITY_ANDROID)
            if (isFiltering) {
                return;
            }
            if (UICamera.eventHandler) {
                UICamera.eventHandler.useMouse = false;
                UICamera.eventHandler.useTouch = false;
            }
            isFiltering = true;
            #endif
        }

        private void EnableInput()
        {
            #if (!UNITY_ANDROID)
            if (!isFiltering) {
                return;
            }
            if (UICamera.eventHandler) {
                UICamera.eventHandler.useMouse = useMouse;
                UICamera.eventHandler.useTouch = useTouch;
            }
            isFiltering = false;
            #endif
        }
    }
}
