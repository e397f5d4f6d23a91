using EZData;
using UnityEngine;

/// <summary>
/// Handles animation events of a crystal list item.
/// 
/// PlayFirework starts the firework particle system; PlaySound plays the
/// crystal sound with a pitch chosen by the item's index, unless the
/// bound context requests skipping to the end.
/// </summary>
public class CrystalAnimationEventHandler : NguiBinding
{
	private NguiItemDataContext dataContext;
    public ParticleSystem Firework;	// required prefab; reference explicitly instead of via path
    public AudioClip Sound;
    public float[] Pitches;
    public float Volume = 1f;
	
	/// <summary>
	/// Looks up SkipToEnd on the bound context at each call; with no context it is false.
	/// </summary>
	private bool SkipToEnd
	{
		get
		{
			NguiDataContext context = GetContext(Path);

			if (context != null)
			{
				return context.FindProperty<bool>("SkipToEnd", this).GetValue();
			}
			return false;
		}
	}

	public override void Start()
	{
		base.Start();

		// Expects the item data context on the direct parent.
		dataContext = transform.parent.GetComponent<NguiItemDataContext>();
	}

	public void PlayFirework()
	{
		Firework.Play();
	}

    public void PlaySound()
    {
        if (Sound == null) return;

        if (SkipToEnd) return;
        
        // Pitches needs an entry for every item index, or this throws.
        float pitch = Pitches[dataContext.Index];

        NGUITools.PlaySound(Sound, Volume, pitch);
    }
}
