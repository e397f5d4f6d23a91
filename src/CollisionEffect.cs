/*
 * Base for effects set off by a player collision, with a cooldown. OnCollisionEnter ignores hits
 * until activationTime, restarts the cooldown, raises Activated, calls the subclass ApplyEffect
 * and then spawns an optional pooled effect at this transform. Subclasses that override Start must
 * call base.Start so that t is set before the first hit.
 */
using UnityEngine;
using System;

public abstract class CollisionEffect : MonoBehaviour, IActivateable
{
    public bool Reactivates = true;
    public float ReactivationDelay = 2.0f;
    public GameObject ActivationEffect;

    /// <summary>
    /// Starts at 0, so the first player collision always passes the cooldown check.
    /// </summary>
    private float activationTime;
    private Transform t;

    public event EventHandler Activated;

    public virtual void Start()
    {
        t = transform;
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag != "Player")
        {
            return;
        }

        if (activationTime > Time.time)
        {
            // Effect is currently activated.
            return;
        }

        Deactivate();

        if (Activated != null)
        {
            Activated(this, EventArgs.Empty);
        }

        ApplyEffect(collision);

        if (ActivationEffect)
        {
            GameObject effect = PoolManager.Spawn(ActivationEffect);
            effect.transform.position = t.position;
            effect.transform.rotation = t.rotation;
        }
    }

    protected void Deactivate()
    {
        if (Reactivates)
        {
            activationTime = Time.time + ReactivationDelay;
        }
        else
        {
            // float.MaxValue keeps the Time.time check true from then on, so a non-reactivating
            // effect fires only once.
            activationTime = float.MaxValue;
        }
    }

    protected abstract void ApplyEffect(Collision collision);
}
