/*
 * Holds references for a countdown animation; of its methods, only PlayClock acts, starting the
 * Clock particle system.
 */
using UnityEngine;

public class TMinusAnimationEventHandler : MonoBehaviour
{
    public NumericTweenBinding NumericTween;
    public ParticleSystem Clock;
    public GameObject Lightnings;

    public void PlayClock()
    {
        Clock.Play();
    }

    public void PlayLightning()
    {
    }

    public void StopLightning()
    {
    }

    public void PauseNumericTween()
    {
    }

    public void PlayNumericTween()
    {
    }
        
}
