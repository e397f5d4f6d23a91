/*
 * Drives two animated pistons for a trap gate, playing each piston's Open or Close clip when the
 * inherited gate logic opens or closes.
 */
using UnityEngine;

public class CrusherGateEffect : TrapGateEffect
{
    public GameObject LeftPiston;
    public GameObject RightPiston;

    public override void Start()
    {
        base.Start();
    }

    protected override void OpenGateEffect()
    {
        LeftPiston.animation.Play("Open");
        RightPiston.animation.Play("Open");
    }

    protected override void CloseGateEffect()
    {
        LeftPiston.animation.Play("Close");
        RightPiston.animation.Play("Close");
    }
}
