/*
 * Swings Gate about its local y axis between closed at 0 degrees and open at plus or minus
 * GateRotation, depending on Direction. Opening and closing only change gateTarget. Update eases
 * gateCurrent toward it each frame with SmoothDamp and writes it to the local rotation.
 */
using UnityEngine;

public class HingedGateEffect : TimedGateEffect
{
    public GateDirection Direction;
    public float Duration = 1.0f;
    public float GateRotation = 90.0f;

    private Vector3 gateCurrent = Vector3.zero;
    private Vector3 gateTarget = Vector3.zero;
    private Vector3 gateVelocity = Vector3.zero;
    
    private Transform gateTransform;
    private Vector3 openRotation;
    private Vector3 closedRotation;

    public enum GateDirection
    {
        Forward,
        Back
    }

    public override void Start()
    {
        base.Start();

        gateTransform = Gate.transform;
        // With the default rotation, a Back gate opens to -90 degrees and a Forward gate to 90.
        var forwardRotation = OpensForward() ? GateRotation : -GateRotation;
        closedRotation = new Vector3(0.0f, 0.0f, 0.0f);
        openRotation = new Vector3(0.0f, forwardRotation, 0.0f);
        gateTarget = IsOpen() ? openRotation : closedRotation;

        // A gate that starts open is snapped to the open angle, and gateCurrent is set to the
        // target, so no swing plays on the first frames.
        if (IsOpen())
        {
            gateTransform.localRotation = Quaternion.Euler(openRotation);
        }

        gateCurrent = gateTarget;
    }

    public void Update()
    {
        gateCurrent = Vector3.SmoothDamp(
            gateCurrent,
            gateTarget,
            ref gateVelocity,
            Duration * 0.25f);
                
        gateTransform.localRotation = Quaternion.Euler(gateCurrent);
    }

    public bool OpensForward()
    {
        return Direction == GateDirection.Forward;
    }

    protected override void OpenGateEffect()
    {
        gateTarget = openRotation;
    }

    protected override void CloseGateEffect()
    {
        gateTarget = closedRotation;
    }
}
