/*
 * Plays the Gate's Open and Close animation clips when the inherited timed gate logic opens or
 * closes it.
 */
using UnityEngine;

public class PistonCrusherEffect : TimedGateEffect
{
    protected override void OpenGateEffect()
    {
        Gate.animation.Play("Open");
    }

    protected override void CloseGateEffect()
    {
        Gate.animation.Play("Close");
    }
}
