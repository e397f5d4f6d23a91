/*
 * Shakes the orbital camera with Magnitude and Duration when the object first starts, and again
 * each time its pooled object is respawned.
 */
using UnityEngine;
using System;

public class CameraRumbleEffect : MonoBehaviour
{
    public float Magnitude;
    public float Duration;

    // Use this for initialization
    public void Start()
    {
        Rumble();

        // Start runs only once per object, so reuse through the pool needs the Spawned event to
        // repeat the shake.
        PoolObject po = GetComponent<PoolObject>();
        if (po)
        {
            po.Spawned += OnSpawned;
        }
    }

    private void OnSpawned(object sender, EventArgs e)
    {
        Rumble();
    }

    private void Rumble()
    {
        Singleton<OrbitalCameraController>.Instance.Rumble(Magnitude, Duration);
    }
}
