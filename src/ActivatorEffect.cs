/*
 * Plays a pooled visual effect a fixed delay after any IActivateable component on the same
 * GameObject raises Activated. Start subscribes to every such component once, each event schedules
 * SpawnActivationEffect through Invoke, and the spawned effect copies this object's position and
 * rotation.
 */
using UnityEngine;
using System;

public class ActivatorEffect : MonoBehaviour
{
    public GameObject ActivationEffect;
    public float Delay;

    public void Start()
    {
        MonoBehaviour[] components = GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour m in components)
        {
            if (m is IActivateable)
            {
                IActivateable activateable = m as IActivateable;
                activateable.Activated += OnActivation;
            }
        }
    }

    private void OnActivation(object sender, EventArgs e)
    {
        // Invoke finds the method by its name string, so renaming SpawnActivationEffect stops the
        // delayed spawn without a compile error.
        Invoke("SpawnActivationEffect", Delay);
    }

    private void SpawnActivationEffect()
    {
        if (ActivationEffect)
        {
            GameObject effect = PoolManager.Spawn(ActivationEffect);
            effect.transform.position = transform.position;
            effect.transform.rotation = transform.rotation;
        }
    }
}
