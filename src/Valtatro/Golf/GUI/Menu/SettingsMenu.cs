/*
 * Settings screen model that passes save deletion, crystal crediting, unlocking, ads and
 * checkpoint triggers to the Root's model. After those actions it refreshes the galaxy or suit
 * lists they change. Back returns to the main menu.
 */
using UnityEngine;
using EZData;

namespace Valtatro.Golf.GUI.Menu
{
    public class SettingsMenu : Menu
    {
        Root root;

        public SettingsMenu(Root root) : base()
        {
            this.root = root;
        }
        
        private readonly Property<bool> _privateAdsEnabledProperty = new Property<bool>();
        public bool AdsEnabled
        {
            set
            {
                AdsEnabledProperty.SetValue(value);

            }
            get
            {
                return AdsEnabledProperty.GetValue();

            }
        }
        public Property<bool> AdsEnabledProperty
        {
            get
            {
                return _privateAdsEnabledProperty;
            }
        }
        
        public override void Back()
        {
            root.SelectedMenu = root.MainMenu;
        }

        public void DeleteSaved()
        {
            root.Model.DeleteSaved();
        }

        public void CreditCrystal()
        {
            root.Model.CreditCrystals(1);
            // A new crystal can make more galaxies affordable, so their can-unlock state is
            // recomputed.
            root.GalaxyMenu.UpdateGalaxiesCanUnlock();
        }

        public void UnlockEverything()
        {
            root.Model.UnlockEverything();
            // Both lists are rebuilt from the model so newly unlocked suits and galaxies show at
            // once.
            root.SuitMenu.UpdateSuits();
            root.GalaxyMenu.UpdateGalaxies();
        }

        public void ShowAd()
        {
            root.Model.ShowAd();
        }

        public void ToggleAdsEnabled()
        {
            // The bound property flips first, then the model gets the same value, which keeps the
            // view and the model in step.
            AdsEnabled = !AdsEnabled;
            root.Model.AdsEnabled = AdsEnabled;
            Debug.Log("AdsEnabled:" + AdsEnabled);
        }

        public void Feedback()
        {
        }
        
        public void TriggerCheckpoints()
        {
            root.Model.TriggerQuestionCheckpoints();
        }
    }
}
