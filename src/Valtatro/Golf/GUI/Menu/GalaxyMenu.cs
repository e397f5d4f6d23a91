using System.Collections.Generic;
using EZData;

namespace Valtatro.Golf.GUI.Menu
{
    /// <summary>
    /// The galaxies to choose from. A locked galaxy is unlocked with the account's crystals;
    /// playing an unlocked one opens its levels.
    /// </summary>
    public class GalaxyMenu : Menu
    {
        private Root root;

        /**
        * If a command is queued, we already queued a transition so don't try to do it twice.
        */
        private bool commandQueued = false;

        public GalaxyMenu(Root root)
        {
            this.root = root;
            Unlocked = new GalaxyUnlocked(this);
            Galaxies.OnSelectionChange += new SelectionChangeDelegate(OnSelectionChanged);
        }

        private readonly Collection<Galaxy> _privateGalaxies = new Collection<Galaxy>(false);
        public Collection<Galaxy> Galaxies { get { return _privateGalaxies; } }

        public GalaxyUnlocked Unlocked { get; private set; }

        /**
        * Runs a queued play command, requeueing it while the menu is still transitioning.
        */
        public void QueuedPlay()
        {
            if (!TransitionComplete)
            {
                root.ViewModel.Invoke("GalaxyPlay", 0.1f);
                return;
            }
            commandQueued = false;
            Play();
        }

        /**
        * Runs a queued back command, requeueing it while the menu is still transitioning.
        */
        public void QueuedBack()
        {
            if (!TransitionComplete)
            {
                root.ViewModel.Invoke("GalaxyBack", 0.1f);
                return;
            }
            commandQueued = false;
            Back();
        }

        /**
        * Go to the levels of the selected galaxy, once it is unlocked.
        */
        public void Play()
        {
            if (commandQueued)
            {
                return;
            }
            else if (!TransitionComplete)
            {
                commandQueued = true;
                root.ViewModel.Invoke("GalaxyPlay", 0.1f);
                return;
            }
            Galaxy galaxy = Galaxies.SelectedItem;
            if (galaxy == null || galaxy.Locked)
            {
                return;
            }
            root.LevelMenu.UpdateLevels();
            root.SelectedMenu = root.LevelMenu;
        }

        public override void Back()
        {
            if (commandQueued)
            {
                return;
            }
            else if (!TransitionComplete)
            {
                commandQueued = true;
                root.ViewModel.Invoke("GalaxyBack", 0.1f);
                return;
            }
            root.SelectedMenu = root.MainMenu;
        }

        /**
        * Unlock the selected galaxy with the account's crystals.
        */
        public void Unlock()
        {
            Galaxy galaxy = Galaxies.SelectedItem;
            if (galaxy == null || !galaxy.Locked || !root.Model.UnlockGalaxy(galaxy.Id))
            {
                return;
            }
            galaxy.Locked = false;
            UpdateGalaxiesCanUnlock();
            root.SuitMenu.UpdateSuits();
            Unlocked.Name = galaxy.Name;
            Unlocked.Visible = true;
        }

        /**
        * Model has changed, update ourselves.
        */
        public void UpdateGalaxies()
        {
            List<Galaxy> galaxies = root.Model.GetGalaxies();
            Galaxies.Clear();
            int selectedIndex = 0;
            for (int i = 0; i < galaxies.Count; i++)
            {
                Galaxy galaxy = galaxies[i];
                galaxy.ParentMenu = this;
                Galaxies.Add(galaxy);
                if (galaxy.Id == root.Model.GetCurrentGalaxyId())
                {
                    selectedIndex = i;
                }
            }
            Galaxies.SelectItem(selectedIndex);
            UpdateGalaxiesCanUnlock();
        }

        /**
        * A locked galaxy can be unlocked when the account holds its crystal cost.
        */
        public void UpdateGalaxiesCanUnlock()
        {
            int crystals = root.Model.GetAccountCrystals();
            root.Crystals = crystals;
            for (int i = 0; i < Galaxies.Count; i++)
            {
                Galaxy galaxy = Galaxies.GetItem(i);
                galaxy.CanUnlock = galaxy.Locked && crystals >= galaxy.CrystalCost;
            }
        }

        private void OnSelectionChanged()
        {
            Galaxy selected = Galaxies.SelectedItem;
            if (selected == null)
            {
                return;
            }
            for (int i = 0; i < Galaxies.Count; i++)
            {
                Galaxy galaxy = Galaxies.GetItem(i);
                galaxy.Selected = galaxy.Id == selected.Id;
            }
            root.Model.SelectGalaxy(selected.Id);
        }
    }
}
