/*
 * One entry of the provider try order; Provider is set only when Weighting is positive.
 */
using UnityEngine;

public class InterstitialPriority
{
    public int Weighting;
    public AdvertisingProvider Provider;

    public InterstitialPriority()
    {
    }
}
