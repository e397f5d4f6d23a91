/*
 * The notice that GalaxyMenu.Unlock fills with the galaxy's name and makes visible after a
 * successful unlock. Next hides the notice and calls the menu's Play. Play opens the levels of the
 * selected galaxy, which is now unlocked, or queues itself while a transition is still running.
 */
using EZData;

namespace Valtatro.Golf.GUI.Menu
{
    /// <summary>
    /// The notice shown after a galaxy is unlocked; Next closes it and opens the galaxy's levels.
    /// </summary>
    public class GalaxyUnlocked : Context
    {
        /// <summary>
        /// Set by the GalaxyMenu that creates this notice in its constructor.
        /// </summary>
        private GalaxyMenu menu;

        public GalaxyUnlocked(GalaxyMenu menu)
        {
            this.menu = menu;
        }

        private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
        public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
        public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

        private readonly Property<string> _privateNameProperty = new Property<string>();
        public Property<string> NameProperty { get { return _privateNameProperty; } }
        public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

        public void Next()
        {
            Visible = false;
            // Play can return without opening anything, but the notice is hidden in every case.
            menu.Play();
        }
    }
}
