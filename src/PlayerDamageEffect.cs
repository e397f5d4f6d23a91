/*
 * Damages the player singleton with this component's damage kind, passed as its integer value.
 * This happens on first start and again on every pool respawn.
 */
using UnityEngine;
using System;

public class PlayerDamageEffect : MonoBehaviour 
{
	public DamageType Damage;
	
	/// <summary>
	/// These explicit integers are what Damage receives, so renumbering them changes what the
	/// player controller is told.
	/// </summary>
	public enum DamageType
	{
		Spikes = 0,
		Zap = 1,
		Crush = 2,
        Water = 3,
		Explode = 4,
	}
	
	public void Start()
	{
		ApplyDamage();

        PoolObject po = GetComponent<PoolObject>();
        if (po)
        {
            po.Spawned += OnSpawned;
        }
	}

    private void OnSpawned(object sender, EventArgs e)
    {
        ApplyDamage();
    }

    private void ApplyDamage()
    {
        Singleton<PlayerController>.Instance.Damage((int)Damage);
    }
}
