/*
 * Turns the configured provider weightings into a random try order. Providers weighted above zero
 * are collected in Flurry, Chartboost, AdMob order, then drawn one at a time with chance
 * proportional to weight and removed, so heavier providers tend to come first and each collected
 * provider appears exactly once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class InterstitailPriorityList
{
    public InterstitailPriorityList()
    {
    }

    public static List<InterstitialPriority> Create(AdvertisingConfig config)
    {
        // Create list
        List<InterstitialPriority> list = new List<InterstitialPriority>();
        InterstitialPriority flurryPriority = new InterstitialPriority();
        flurryPriority.Weighting = config.FlurryWeighting;
        // A weighting of zero or less leaves the provider out of the order, so the manager never
        // tries it.
        if (flurryPriority.Weighting > 0)
        {
            flurryPriority.Provider = AdvertisingProvider.Flurry;
            list.Add(flurryPriority);
        }
        InterstitialPriority chartBoostPriority = new InterstitialPriority();
        chartBoostPriority.Weighting = config.ChartBoostWeighting;
        if (chartBoostPriority.Weighting > 0)
        {
            chartBoostPriority.Provider = AdvertisingProvider.Chartboost;
            list.Add(chartBoostPriority);
        }
        InterstitialPriority adMobPriority = new InterstitialPriority();
        adMobPriority.Weighting = config.AdMobWeighting;
        if (adMobPriority.Weighting > 0)
        {
            adMobPriority.Provider = AdvertisingProvider.AdMob;
            list.Add(adMobPriority);
        }

        // Create priority list by popping higher element from the list using weighting.
        List<InterstitialPriority> priorityList = new List<InterstitialPriority>();
        int size = list.Count;
        // Example: weights Flurry 1, Chartboost 1, AdMob 2 total 4; AdMob wins the first draw on
        // rolls 2 and 3, then the other two split a total of 2 evenly.
        for (int index = 0; index < size; ++index)
        {
            InterstitialPriority winner = GetWinner(list);
            priorityList.Add(winner);
            list.Remove(winner);
        }

        return priorityList;
    }

    private static InterstitialPriority GetWinner(List<InterstitialPriority> list)
    {
        // Find total weight.
        int totalWeight = 0;
        foreach (InterstitialPriority p in list)
        {
            totalWeight += p.Weighting;
        }
        // Pick a random number from 0 to below total weight.
        int roll = UnityEngine.Random.Range(0, totalWeight);
        // Find which provider wins...
        foreach (InterstitialPriority p in list)
        {
            // For weights 2 and 3, rolls 0 and 1 pick the first and 2 to 4 the second.
            if (roll < p.Weighting)
            {
                return p;
            }
            roll -= p.Weighting;
        }

        // Invalid path.
        return null;
    }
}
