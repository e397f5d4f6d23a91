/*
 * Bindable context for one crystal on the level-complete screen, holding an int State and a bool
 * SkipToEnd as observable properties. LevelCompleteModel.Show creates five, sets State from the
 * old crystal count and assigns RootContext, through which CrystalDisplayed reports back to the
 * screen's root context.
 */
using EZData;
using Valtatro.Golf.GUI.LevelComplete;

namespace Valtatro.Golf.GUI.LevelComplete
{
    public class Crystal : Context
    {

        private readonly Property<int> _privateStateProperty = new Property<int>();

        private readonly Property<bool> _privateSkipToEndProperty = new Property<bool>();

        public Property<int> StateProperty
        {
            get
            {
                return _privateStateProperty;
            }
        }

        public int State
        {
            get
            {
                return StateProperty.GetValue();
            }
            set
            {
                StateProperty.SetValue(value);
            }
        }

        public Property<bool> SkipToEndProperty
        {
            get
            {
                return _privateSkipToEndProperty;
            }
        }

        public bool SkipToEnd
        {
            get
            {
                return SkipToEndProperty.GetValue();
            }
            set
            {
                SkipToEndProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Must be set before CrystalDisplayed is called; LevelCompleteModel.Show sets it when
        /// building the list.
        /// </summary>
        public Root RootContext;

        public void CrystalDisplayed()
        {
            RootContext.CrystalDisplayed();
        }

    }
}
