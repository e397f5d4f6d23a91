/*
 * Scene hook that ensures an AdvertisingManager exists once this object wakes.
 */
using UnityEngine;

public class AdvertisingManagerInit : MonoBehaviour
{
    void Awake()
    {
        AdvertisingManager.Init();
    }
}
