using EZData;

namespace Valtatro.Golf.GUI.Menu
{
    /// <summary>
    /// Base of the menus: visibility and the transition flags that Root sets while it switches
    /// from one menu to another.
    /// </summary>
    public class Menu : Context, IMenu
    {
        private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
        public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
        public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

        private readonly Property<bool> _privateTransitionOnProperty = new Property<bool>();
        public Property<bool> TransitionOnProperty { get { return _privateTransitionOnProperty; } }
        public bool TransitionOn { get { return TransitionOnProperty.GetValue(); } set { TransitionOnProperty.SetValue(value); } }

        private readonly Property<bool> _privateTransitionOffProperty = new Property<bool>();
        public Property<bool> TransitionOffProperty { get { return _privateTransitionOffProperty; } }
        public bool TransitionOff { get { return TransitionOffProperty.GetValue(); } set { TransitionOffProperty.SetValue(value); } }

        private readonly Property<bool> _privateTransitionCompleteProperty = new Property<bool>();
        public Property<bool> TransitionCompleteProperty { get { return _privateTransitionCompleteProperty; } }
        public bool TransitionComplete { get { return TransitionCompleteProperty.GetValue(); } set { TransitionCompleteProperty.SetValue(value); } }

        public virtual void SetTransitionOn(bool newValue, Menu fromMenu, Menu toMenu)
        {
            TransitionOn = newValue;
        }

        public virtual void SetTransitionOff(bool newValue, Menu fromMenu, Menu toMenu)
        {
            TransitionOff = newValue;
        }

        /// <summary>
        /// How long the switch to this menu takes: half to hide the old menu, half to show this one.
        /// </summary>
        public virtual float GetTransitionDuration(Menu fromMenu)
        {
            return 1f;
        }

        /// <summary>
        /// The wait after the switch before this menu counts as complete.
        /// </summary>
        public virtual float GetTransitionCompleteDelay(Menu fromMenu)
        {
            return 0f;
        }

        public virtual void Back()
        {
        }
    }
}
