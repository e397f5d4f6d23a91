/*
 * Tracks health for an object that player impacts damage. Each hit turns impact force into damage,
 * lowers Health with a floor of zero and refreshes every DamageStates entry so the matching visual
 * shows. A surviving object spawns a damage effect at the contact. At zero, Die spawns drops and a
 * death effect, stops physics, optionally schedules deactivation and raises Activated.
 */
using UnityEngine;
using System;

public class Destructible : MonoBehaviour, IActivateable
{
    public GameObject DamageEffect;
    public GameObject DeathEffect;
    public GameObject Drops;
    public GameObject Model;

    public DestructibleDamageState[] DamageStates; 
    
    public float DestroyDelay;
    public float Health = 100;
    public float MinDamageForce = 5.0f;
    public float MaxDamageForce = 20.0f;
    public float ForceToDamageScale = 50.0f;

    public Vector3 DropOffset = Vector3.zero;
    public bool DestroyAfterDeath = true;

    public event EventHandler Activated;

    public void Start()
    {
        // Shows the damage-state visual for the starting health before any hit.
        foreach (DestructibleDamageState state in DamageStates)
        {
            state.UpdateState(Health);
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Once health reaches zero, further collisions are ignored, so collisions cannot run Die a
        // second time.
        if (Health <= 0)
        {
            return;
        }

        if (collision.gameObject.tag != "Player")
        {
            return;
        }

        float damage = GetCollisionDamage(collision);
        // Impacts at or below MinDamageForce map to zero damage and change nothing.
        if (damage <= 0)
        {
            return;
        }

        Health -= damage;
        if (Health < 0)
        {
			Health = 0;
        }

        foreach (DestructibleDamageState state in DamageStates)
        {
            state.UpdateState(Health);
        }

        if (Health > 0 && DamageEffect != null)
        {
            ContactPoint contact = collision.contacts[0];
            // Points the effect into the surface at the first contact point.
            Quaternion rotation = Quaternion.LookRotation(-contact.normal);
            GameObject effect = PoolManager.Spawn(DamageEffect);
            effect.transform.position = contact.point;
            effect.transform.rotation = rotation;
        }

        if (Health <= 0)
        {
            Die(collision);
        }
    }

    private float GetCollisionDamage(Collision collision)
    {
        // Maps the impact force onto 0..1 between the thresholds, so MaxDamageForce must exceed
        // MinDamageForce. With the defaults 5 and 20, a force of 12.5 gives 0.5, which scales to
        // 25 damage, or 50 with the lava suit.
        float force = collision.impactForceSum.magnitude;
        force = Mathf.Clamp(force, MinDamageForce, MaxDamageForce);
        force = (force - MinDamageForce) / (MaxDamageForce - MinDamageForce);

        float damage = force * ForceToDamageScale;

        if (Singleton<LevelManager>.Instance.Suit.Type == SuitType.Lava)
        {
            damage *= 2;
        }

        return damage;
    }

    private void Die(Collision collision)
    {
        if (Drops)
        {
            GameObject drops = PoolManager.Spawn(Drops);
            drops.transform.position = transform.position + DropOffset;
            // Looks along the direction from the world origin to this object, then tilts 90
            // degrees about x.
            drops.transform.rotation = Quaternion.LookRotation(transform.position) * Quaternion.Euler(90, 0, 0);

            // Drops grow from zero to their own scale over one second with a bouncing ease.
            iTween.ScaleFrom(drops, iTween.Hash(
				"scale", Vector3.zero,
				"time", 1,
				"easetype", iTween.EaseType.easeInOutBounce ));
        }

        if (DeathEffect)
        {
            GameObject effect = PoolManager.Spawn(DeathEffect);
            effect.transform.position = transform.position;
            effect.transform.rotation = Quaternion.LookRotation(transform.position) * Quaternion.Euler(90, 0, 0);
        }

        // Disabling the collider and putting the body to sleep stops further hits and motion while
        // the delayed cleanup waits.
        if (collider)
        {
            collider.enabled = false;
        }

        if (rigidbody)
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.Sleep();
        }

        if (DestroyAfterDeath)
        {
            // After DestroyDelay seconds, Cleanup only deactivates the GameObject. Invoke calls it
            // by its name string.
            Invoke("Cleanup", DestroyDelay);
        }

        // Activated fires on death, not on each hit.
        if (Activated != null)
        {
            Activated(this, EventArgs.Empty);
        }
    }

    private void Cleanup()
    {
        gameObject.SetActive(false);
    }
}
