/*
 * A pad that raises Activated when the player enters its trigger. It tints the Gate renderer
 * darker while the inherited gate state is open and white while it is closed.
 */
using UnityEngine;

public class ButtonPadEffect : PopupGateEffect, IActivateable
{
    /// <summary>
    /// Multiplying a Color scales every channel including alpha, so this is 0.6 in r, g, b and a.
    /// </summary>
    private Color onColor = Color.white * 0.6f;
    private Color offColor = Color.white;

    public override void Start()
    {
        base.Start();

        // Matches the initial tint to the open state that is known after base.Start.
        if (IsOpen())
        {
            TintButton(onColor);
        }
        else
        {
            TintButton(offColor);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
        {
            return;
        }

        SendActivatedEvent();
    }

    protected override void OpenGateEffect()
    {
        base.OpenGateEffect();
        TintButton(onColor);
    }

    protected override void CloseGateEffect()
    {
        base.CloseGateEffect();
        TintButton(offColor);
    }

    private void TintButton(Color c)
    {
        Gate.renderer.material.SetColor("_Color", c);
    }
}
