/*
 * Wires up the HUD: Awake builds the Root context around Model, binds it to View and gives Model
 * its ViewModel, and Update forwards back-button presses until the game ends.
 */
using UnityEngine;
using Valtatro.Golf.GUI.HUD;

public class HudViewModel : MonoBehaviour
{
    public HudModel Model;
    public NguiRootContext View;
    public Root context { get; private set; }

    void Awake()
    {
        context = new Root(Model);
        View.SetContext(context);

        Model.ViewModel = this;
    }

    void Update()
    {
		if (Singleton<GameManager>.Instance.Game.Ended || !AndroidBackButton.Pressed)
		{
			return;
		}
		Model.HandleBackButton();
    }
}
