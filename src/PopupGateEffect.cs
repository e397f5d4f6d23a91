/*
 * Moves and rescales a gate between a closed pose and an open pose. Start takes the gate's current
 * position as the closed pose and derives the open pose from it. The open and close overrides only
 * change the targets. Update then eases position and scale toward those targets each frame, so
 * Start must run before Update.
 */
using UnityEngine;

public class PopupGateEffect : TimedGateEffect
{
	public Vector3 OpenScale = new Vector3( .9f, .8f, 1f );
	public Vector3 ClosedScale = new Vector3( 1.01f, 1f, 1.01f );
	
	public float Duration = 1f;
	public float Distance = 1f;
	public Vector3 GateDirection = new Vector3( 0, -1, 0 );
	
	Vector3 openOffset;
	Vector3 openPosition;
	Vector3 closedPosition;
	Vector3 gateTarget = Vector3.zero;
	Vector3 gateVelocity = Vector3.zero;
	
	Vector3 gateTargetScale = Vector3.one;
	Vector3 gateScaleVelocity = Vector3.zero;
	
	Transform gateTransform;

	public override void Start()
	{
		base.Start();
		
		gateTransform = Gate.transform;
		
		closedPosition = gateTransform.position;
		// TransformPoint applies the gate's rotation and scale, so Distance is in local units;
		// with the default direction (0,-1,0) and Distance 1, the open position is one local unit
		// below the gate.
		openPosition = gateTransform.TransformPoint(GateDirection * Distance);
		gateTarget = IsOpen() ? openPosition : closedPosition;
		
		gateTargetScale = IsOpen() ? OpenScale : ClosedScale;
		
		// A gate that starts open is snapped into place so it does not animate out of the closed
		// pose on the first frames.
		if ( IsOpen() )
		{
			gateTransform.position = openPosition;
			gateTransform.localScale = OpenScale;
		}
	}
	
	public void Update()
	{
		// Smooth time is a quarter of Duration, 0.25 for the default 1; the velocities carry
		// between frames by ref.
		gateTransform.position = Vector3.SmoothDamp( gateTransform.position, gateTarget, ref gateVelocity, Duration * .25f );
		gateTransform.localScale = Vector3.SmoothDamp( gateTransform.localScale, gateTargetScale, ref gateScaleVelocity, Duration * .25f );
	}

	protected override void OpenGateEffect()
	{
		gateTarget = openPosition;
		gateTargetScale = OpenScale;
	}

	protected override void CloseGateEffect()
	{
		gateTarget = closedPosition;
		gateTargetScale = ClosedScale;
	}
}
