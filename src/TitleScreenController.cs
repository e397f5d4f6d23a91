/*
 * A singleton that keeps the title screen object active only while Visible is true; setting
 * Visible to false deactivates it.
 */
using UnityEngine;

public class TitleScreenController : Singleton<TitleScreenController> {

    bool _visible;
    public bool Visible {
        set
        {
            if (_visible == value) {
                return;
            }
            _visible = value; 
            if (value == false) {
                Hide();
            } else if (value == true) {
                gameObject.SetActive (value);
            }
        }
        get {
            return _visible;
        }
    }

    // Use this for initialization
    public void Awake () {
        // Setting an unchanged value returns early without hiding, so Hide is also called directly
        // to deactivate the object.
        Instance.Visible = false;
        Hide ();
    }
    
    void Hide()
    {
        gameObject.SetActive (false);
    }
}
