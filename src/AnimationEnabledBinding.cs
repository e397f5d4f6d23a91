/*
 * Plays the assigned Animation when the bound boolean becomes true and stops it when false; with
 * no Animation set, it only logs a warning.
 */
using EZData;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("NGUI/NData/AnimationEnabled Binding")]
public class AnimationEnabledBinding : NguiBooleanBinding 
{
    public Animation animation;

    public override void Awake()
    {
        base.Awake();
    }

    protected override void ApplyNewValue(bool newValue)
    {
        if (animation == null)
        {
            Debug.LogWarning("Animation has not been set on AnimationEnabled Binding");
            return;
        }

        if (newValue)
        {
            animation.Play();
        }
        else
        {
            animation.Stop();
            // Rewinding after Stop puts the clips back at their start, so the next Play begins
            // from the first frame.
            animation.Rewind();
        }
    }
}
