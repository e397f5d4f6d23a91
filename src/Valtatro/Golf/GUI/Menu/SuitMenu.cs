/*
 * Models the suit picker: each Suit is a bindable item, and SuitMenu owns the collection of them.
 * UpdateSuits rebuilds that collection from the model and selects the worn suit. Selection changes
 * are mirrored into each item's Selected flag, and the menu's visibility into each item's
 * MenuVisible flag. Wear asks the model to put on the selected unlocked suit, refreshes every
 * Wearing flag and leaves through Back. Back either returns to the main menu or, when ReturnToGame
 * is set, schedules the next level load after a delay that depends on whether the suit changed.
 */
using UnityEngine;
using System.Collections.Generic;
using EZData;
using Valtatro.Golf.GUI.Menu;

namespace Valtatro.Golf.GUI.Menu
{
    /// <summary>
    /// Each property wraps an EZData property object so bound widgets see changes; the plain
    /// getters and setters only read and write that object.
    /// </summary>
    public class Suit : EZData.Context
    {
        /// <summary>
        /// Must be set before Wear or Select is called; UpdateSuits sets it for every suit it adds.
        /// </summary>
        public SuitMenu ParentMenu;
        
        private readonly EZData.Property<string> _privateIdProperty = new EZData.Property<string>();
        public string Id
        {
            set
            {
                IdProperty.SetValue(value);

            }
            get
            {
                return IdProperty.GetValue();

            }
        }
        public EZData.Property<string> IdProperty
        {
            get
            {
                return _privateIdProperty;
            }
        }

        private readonly EZData.Property<string> _privateNameProperty = new EZData.Property<string>();
        public string Name
        {
            set
            {
                NameProperty.SetValue(value);

            }
            get
            {
                return NameProperty.GetValue();

            }
        }
        public EZData.Property<string> NameProperty
        {
            get
            {
                return _privateNameProperty;
            }
        }

        private readonly EZData.Property<string> _privateDetailsProperty = new EZData.Property<string>();
        public string Details
        {
            set
            {
                DetailsProperty.SetValue(value);
            }
            get
            {
                return DetailsProperty.GetValue();
            }
        }
        public EZData.Property<string> DetailsProperty
        {
            get
            {
                return _privateDetailsProperty;
            }
        }
        
        private readonly EZData.Property<bool> _privateLockedProperty = new EZData.Property<bool>();
        /// <summary>
        /// Wearing a locked suit does nothing, both here and in SuitMenu.Wear.
        /// </summary>
        public bool Locked
        {
            set
            {
                LockedProperty.SetValue(value);

            }
            get
            {
                return LockedProperty.GetValue();

            }
        }
        public EZData.Property<bool> LockedProperty
        {
            get
            {
                return _privateLockedProperty;
            }
        }
        
        private readonly EZData.Property<int> _privateTypeProperty = new EZData.Property<int>();
        public int Type
        {
            set
            {
                TypeProperty.SetValue(value);

            }
            get
            {
                return TypeProperty.GetValue();

            }
        }
        public EZData.Property<int> TypeProperty
        {
            get
            {
                return _privateTypeProperty;
            }
        }

        private readonly EZData.Property<bool> _privateSelectedProperty = new EZData.Property<bool>();
        /// <summary>
        /// Kept in step with the collection's selection by SuitMenu.OnSelectionChanged: every suit
        /// sharing the selected Id is true, the rest false.
        /// </summary>
        public bool Selected
        {
            set
            {
                SelectedProperty.SetValue(value);

            }
            get
            {
                return SelectedProperty.GetValue();

            }
        }
        public EZData.Property<bool> SelectedProperty
        {
            get
            {
                return _privateSelectedProperty;
            }
        }

        private readonly EZData.Property<bool> _privateWearingProperty = new EZData.Property<bool>();
        /// <summary>
        /// True for each suit whose Id equals the model's current suit id, refreshed by UpdateSuits
        /// and by SuitMenu.Wear.
        /// </summary>
        public bool Wearing
        {
            set
            {
                WearingProperty.SetValue(value);

            }
            get
            {
                return WearingProperty.GetValue();

            }
        }
        public EZData.Property<bool> WearingProperty
        {
            get
            {
                return _privateWearingProperty;
            }
        }

        private readonly EZData.Property<bool> _privateMenuVisibleProperty = new EZData.Property<bool>();
        /// <summary>
        /// Copy of the menu's Visible flag, pushed to each item by OnVisibleChanged.
        /// </summary>
        public bool MenuVisible
        {
            set
            {
                MenuVisibleProperty.SetValue(value);

            }
            get
            {
                return MenuVisibleProperty.GetValue();

            }
        }
        public EZData.Property<bool> MenuVisibleProperty
        {
            get
            {
                return _privateMenuVisibleProperty;
            }
        }

        /// <summary>
        /// ParentMenu.Wear acts on the collection's selected item, not on this suit, so this suit
        /// must already be selected to be the one worn.
        /// </summary>
        public void Wear()
        {
            if (Locked) {
                return;
            }
            ParentMenu.Wear();
        }
        
        public void Select()
        {
            // Finds this suit's index by reference and selects it. The loop does not stop at a
            // match, so if the same object appeared twice the last index wins.
            for (int i = 0; i < ParentMenu.Suits.Count; ++i) {
                if (ParentMenu.Suits.GetItem(i) == this) {
                    ParentMenu.Suits.SelectItem(i);
                }
            }
        }
    }

    public class SuitMenu : Menu
    {
        Root root;
        
        /// <summary>
        /// When true, Back loads the next level instead of showing the main menu.
        /// </summary>
        public bool ReturnToGame;

        /// <summary>
        /// True when the last Wear switched to a different suit. It makes the exit delay 2 seconds
        /// instead of 0, and it is cleared when Back returns to the main menu.
        /// </summary>
        bool hasChangedSuit;
        
        private readonly EZData.Collection<Suit> _privateSuits = new EZData.Collection<Suit>(false);
        public EZData.Collection<Suit> Suits
        {
            get
            {
                return _privateSuits;
            }
        }

        private readonly EZData.Property<bool> _privatePaddingVisibleProperty = new EZData.Property<bool>();
        public bool PaddingVisible
        {
            set
            {
                PaddingVisibleProperty.SetValue(value);

            }
            get
            {
                return PaddingVisibleProperty.GetValue();

            }
        }
        public EZData.Property<bool> PaddingVisibleProperty
        {
            get
            {
                return _privatePaddingVisibleProperty;
            }
        }

        private readonly EZData.Property<Vector3> _privateNavPositionProperty = new EZData.Property<Vector3>();
        public Vector3 NavPosition
        {
            set
            {
                NavPositionProperty.SetValue(value);

            }
            get
            {
                return NavPositionProperty.GetValue();

            }
        }
        public EZData.Property<Vector3> NavPositionProperty
        {
            get
            {
                return _privateNavPositionProperty;
            }
        }

        public SuitMenu(Root root) : base()
        {
            this.root = root;
            // Subscribing here keeps the Selected and MenuVisible flags of the items in step for
            // the menu's lifetime.
            Suits.OnSelectionChange += OnSelectionChanged;
            VisibleProperty.OnChange += OnVisibleChanged;
        }

        public override void Back()
        {
            if (ReturnToGame) {
                // LoadNextLevel is looked up by name on MenuViewModel and runs 2 seconds later
                // after a suit change, otherwise with a delay of 0.
                var transitionDuration = GetExitTransitionDuration(root.MainMenu);
                root.ViewModel.Invoke("LoadNextLevel", transitionDuration);
            } else {
                root.SelectedMenu = root.MainMenu;
                hasChangedSuit = false;
            }
        }

        /// <summary>
        /// Identical to Wear, so Done only leaves the menu when a wearable suit is selected.
        /// </summary>
        public void Done()
        {
            Wear();
        }

        public void Wear()
        {
            var suit = Suits.SelectedItem;
            // With no selection or a locked suit, nothing changes and the menu stays open, since
            // Back is not reached.
            if (suit == null || suit.Locked) {
                return;
            }
            string wearId = suit.Id;
            // Compared before WearSuit so the check still sees the old suit id.
            hasChangedSuit = root.Model.GetCurrentSuitId() != wearId;
            root.Model.WearSuit(wearId);
            // Every item's Wearing flag is recomputed from the model, so the previously worn suit
            // is cleared as well.
            for (int i = 0; i < Suits.Count; ++i) {
                var s = Suits.GetItem(i);
                s.Wearing = s.Id == root.Model.GetCurrentSuitId();
            }
            Back();
        }
        
        public void UpdateSuits()
        {
            List<Suit> suits = root.Model.GetSuits();
            // The collection is cleared and refilled with the model's Suit objects, and each one
            // gets this menu as its parent before being added.
            Suits.Clear();
            var selectedIndex = -1;
            for (int i = 0; i < suits.Count; ++i) {
                var suit = suits[i];
                suit.ParentMenu = this;
                suit.Wearing = suit.Id == root.Model.GetCurrentSuitId();
                Suits.Add(suit);
                // If several suits match the current id, the last one is selected; if none match,
                // SelectItem is not called.
                if (suit.Wearing) {
                    selectedIndex = i;
                }
            }
            if (selectedIndex > -1) {
                Suits.SelectItem(selectedIndex);
            }
            // Each component holds the suit count; for example, 5 suits give (5, 5, 5).
            NavPosition = new Vector3(Suits.Count, Suits.Count, Suits.Count);
        }

        /// <summary>
        /// Entering this menu always takes 1 second whatever the source menu; Root splits it into
        /// two 0.5-second halves for the off and on phases.
        /// </summary>
        public override float GetTransitionDuration(Menu fromMenu)
        {
            return 1f;
        }

        public float GetExitTransitionDuration(Menu toMenu)
        {
            // Example: after switching suits, Back waits 2 seconds before loading; wearing the
            // same suit again gives 0.
            if (hasChangedSuit) {
                return 2f;
            }
            return 0f;
        }
        
        private void OnSelectionChanged()
        {
            var selected = Suits.SelectedItem;
            // An empty selection leaves every Selected flag as it was.
            if (selected == null) {
                return;
            }
            for (int i = 0; i < Suits.Count; ++i) {
                var suit = Suits.GetItem(i);
                // Compares by Id value rather than by reference, so each suit's Id must be
                // non-null here, since Equals is called on it.
                if (suit.Id.Equals(selected.Id)) {
                    suit.Selected = true;
                } else {
                    suit.Selected = false;
                }
            }
        }
        
        private void OnVisibleChanged()
        {
            for (int i = 0; i < Suits.Count; ++i) {
                var suit = Suits.GetItem(i);
                // Pushes the menu's current visibility to every item so item-level bindings can
                // react.
                suit.MenuVisible = Visible;
            }
        }
        
    }    
}
