/*
 * Drives a particle system's emission and rendering from a bound boolean, falling back in Awake to
 * the particle system on the same GameObject when none is assigned.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("NGUI/NData/Particle System Enabled Binding")]
public class ParticleSystemEnabledBinding : NguiBooleanBinding
{
	/* ============================== Public Properties ============================== */
	
	public ParticleSystem ParticleSystem;

	/* ============================== Overrides ============================== */
	
	public override void Awake()
	{
		base.Awake();

		if (!ParticleSystem)
		{
			ParticleSystem = gameObject.particleSystem;
		}
	}
	
	protected override void ApplyNewValue(bool newValue)
	{
		if (!ParticleSystem)
		{
			return;
		}
		
		ParticleSystem.enableEmission = newValue;
		// Turning off emission only stops new particles, so the renderer is switched too to hide
		// particles that are already alive.
		ParticleSystem.renderer.enabled = newValue;
	}
}
