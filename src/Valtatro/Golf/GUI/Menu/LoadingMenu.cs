/*
 * Empty Menu subtype; LevelMenu compares menus against its type; root unused.
 */
using UnityEngine;

namespace Valtatro.Golf.GUI.Menu
{
    using EZData;
	
    public class LoadingMenu : Menu 
    {
        /**
         * Constructor.
         */
        public LoadingMenu(Root root) 
        {
            
        }
    }
}
