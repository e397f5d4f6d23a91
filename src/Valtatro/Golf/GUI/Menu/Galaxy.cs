/*
 * Bindable state of one galaxy entry in the galaxy menu: id, name, cost and the locked, can-unlock
 * and selected flags. MenuModel.GetGalaxies fills the data, and GalaxyMenu.UpdateGalaxies sets
 * ParentMenu and computes CanUnlock. Select turns a tap on this item into a selection in the
 * parent's collection. The menu's selection handler then sets Selected on every item and tells the
 * model which galaxy was picked.
 */
using EZData;

namespace Valtatro.Golf.GUI.Menu
{
    /// <summary>
    /// Galaxy menu item context.
    /// </summary>
    public class Galaxy : Context
    {
        /// <summary>
        /// GalaxyMenu.UpdateGalaxies sets this when it adds the item. Select dereferences it, so a
        /// Galaxy that was never added that way cannot be selected.
        /// </summary>
        public GalaxyMenu ParentMenu;

        private readonly Property<string> _privateIdProperty = new Property<string>();
        public Property<string> IdProperty { get { return _privateIdProperty; } }
        public string Id { get { return IdProperty.GetValue(); } set { IdProperty.SetValue(value); } }

        private readonly Property<string> _privateNameProperty = new Property<string>();
        public Property<string> NameProperty { get { return _privateNameProperty; } }
        public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

        private readonly Property<bool> _privateLockedProperty = new Property<bool>();
        public Property<bool> LockedProperty { get { return _privateLockedProperty; } }
        public bool Locked { get { return LockedProperty.GetValue(); } set { LockedProperty.SetValue(value); } }

        private readonly Property<bool> _privateCanUnlockProperty = new Property<bool>();
        public Property<bool> CanUnlockProperty { get { return _privateCanUnlockProperty; } }
        public bool CanUnlock { get { return CanUnlockProperty.GetValue(); } set { CanUnlockProperty.SetValue(value); } }

        private readonly Property<int> _privateCrystalCostProperty = new Property<int>();
        public Property<int> CrystalCostProperty { get { return _privateCrystalCostProperty; } }
        public int CrystalCost { get { return CrystalCostProperty.GetValue(); } set { CrystalCostProperty.SetValue(value); } }

        private readonly Property<bool> _privateSelectedProperty = new Property<bool>();
        public Property<bool> SelectedProperty { get { return _privateSelectedProperty; } }
        /// <summary>
        /// The menu's selection handler writes this flag for every item. It is true only for the
        /// item whose Id matches the selected one.
        /// </summary>
        public bool Selected { get { return SelectedProperty.GetValue(); } set { SelectedProperty.SetValue(value); } }

        /**
        * Select this galaxy.
        */
        public void Select()
        {
            for (int i = 0; i < ParentMenu.Galaxies.Count; i++)
            {
                // The match is by reference because SelectItem needs this item's index in the
                // parent collection, not its Id.
                if (ParentMenu.Galaxies.GetItem(i) == this)
                {
                    ParentMenu.Galaxies.SelectItem(i);
                }
            }
        }
    }
}
