/*
 * Runs the bound command when an NGUI tween or a numeric tween finishes. Awake subscribes to
 * whichever of the two sources is assigned, and both handlers funnel into Finished, which waits
 * Delay seconds in a coroutine before invoking the command.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[AddComponentMenu("NGUI/NData/OnTweenFinished Binding")]
public class OnTweenFinishedBinding : NguiCommandBinding
{
	/* ============================== Public Properties ============================== */

	public UITweener tween;
	public NumericTweenBinding numericTween;
	/// <summary>
	/// Zero or a negative value means the command runs on the same frame the coroutine starts.
	/// </summary>
	public float Delay;

	/* ============================== Overrides ============================== */

	public override void Awake()
	{
		base.Awake();

		if (tween != null)
		{
			tween.onFinished += OnTweenFinished;
		}

		if (numericTween != null)
		{
			numericTween.Finished += OnNumericTweenFinished;
		}
	}

	/* ============================== Event Handlers ============================== */

	private void OnTweenFinished(UITweener tweener)
	{
		Finished();
	}

	private void OnNumericTweenFinished(object sender, System.EventArgs e)
	{
		Finished();
	}

	/* ============================== Private Methods ============================== */
	
	private void Finished()
	{
		// Unity cannot start a coroutine on an inactive GameObject, so in that case the command
		// runs immediately and Delay is skipped.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(FinishedCoroutine());
		}
		else if (_command != null)
		{
			_command.DynamicInvoke();
		}
	}

	private IEnumerator FinishedCoroutine()
	{
		if (Delay > 0.0f)
		{
			yield return new WaitForSeconds(Delay);
		}

		if (_command != null)
		{
			_command.DynamicInvoke();
		}
	}
}
