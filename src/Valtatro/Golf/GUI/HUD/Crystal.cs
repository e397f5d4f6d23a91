/*
 * Bindable context for one HUD crystal slot: State wraps an int property that
 * Root.UpdateCrystalStates sets from a CrystalState, and bound views observe StateProperty.
 */
using EZData;
using Valtatro.Golf.GUI.HUD;

namespace Valtatro.Golf.GUI.HUD
{
    public class Crystal : Context
    {

        private readonly Property<int> _privateStateProperty = new Property<int>();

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

    }
}
