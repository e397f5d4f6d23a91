using UnityEngine;

public class ZapGateEffect : TrapGateEffect
{
	public int ArcVertexCount = 6;
	public float ArcLength = 2f;
	
	LineRenderer arc;

	public override void Start()
	{
		base.Start();

		// The base Start does not call OpenGateEffect for a gate that starts open, so it is called
		// here to hide it. The arc runs only while the gate is closed.
		if ( IsOpen() )
		{
			OpenGateEffect();
		}
		
		arc = Gate.GetComponent<LineRenderer>();
		arc.SetVertexCount( ArcVertexCount );
		
		if ( !IsOpen() )
		{
			InvokeRepeating( "UpdateGateArc", 0f, .05f );
		}
	}
	
	protected override void OpenGateEffect()
	{
		if ( Gate )
		{
			Gate.SetActive( false );
		}

		// This expects an AudioSource on the object; closing restarts the hum.
		audio.Stop();
		CancelInvoke( "UpdateGateArc" );
	}

	protected override void CloseGateEffect()
	{
		if ( Gate )
		{
			Gate.SetActive( true );
		}
		
		audio.Play();
		InvokeRepeating( "UpdateGateArc", 0f, .05f );
	}
	
	void UpdateGateArc()
	{
		for ( int i = 0; i < ArcVertexCount; ++i )
		{
			// The vertices are spaced evenly from 0 to ArcLength. For example, 6 vertices over
			// length 2 gives x = 0, 0.4, up to 2. An ArcVertexCount of 1 would divide by zero.
			float x = i * ArcLength / ( ArcVertexCount - 1 );
			float y = Random.Range( -.25f, .25f );
			float z = Random.Range( -.08f, .08f );
			arc.SetPosition( i, new Vector3( x, y, z ) );
		}
	}
}
