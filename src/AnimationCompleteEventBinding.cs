using System.Collections;
using EZData;
using UnityEngine;

/// <summary>
/// Provides animation event support to execute a NguiCommand.
/// 
/// Binds a public AnimationComplete method which can be configured as a key
/// frame event. When called, the command is invoked the same way a command 
/// is with a Button Event.
/// 
/// If the Delay = 0, this is similar to a Button Click.
/// If the Delay > 0, then the command will execute at least Delay seconds
/// after the animation completes.
/// </summary>
[System.Serializable]
[AddComponentMenu("NGUI/NData/AnimationComplete Event Binding")]
public class AnimationCompleteEventBinding : NguiCommandBinding
{
    public float Delay;			/// The minimum amount of time to wait after animation completes

	/// <summary>
	/// Meant to be called from an animation key frame event; each call starts its own coroutine, so
	/// several calls invoke the command several times.
	/// </summary>
	public void AnimationComplete()
	{
		StartCoroutine(FinishedCoroutine());
	}

	private IEnumerator FinishedCoroutine()
	{
		// With Delay 0 the command runs in the same frame as the event.
		if (Delay > 0)
		{
			yield return new WaitForSeconds(Delay);
		}
		// Execute command
		if (_command != null)
		{
			_command.DynamicInvoke();
		}
	}

}
