/*
 * After a click, switches off mouse and touch input on the NGUI event handler for Delay seconds of
 * real time, then restores the defaults chosen in Start; isFiltering keeps overlapping clicks from
 * opening a second window.
 */
using UnityEngine;
using System.Collections;

public class ButtonClickSpamFilter : MonoBehaviour
{
	public float Delay = 1.0f;

	private bool useTouch;
	private bool useMouse;
	private float enableTime;
	private bool isFiltering;

	private void Start ()
	{
		RuntimePlatform platform = Application.platform;
		// Android and iPhone get touch input back afterwards; every other platform gets mouse
		// input.
		bool mobile = platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;

		useMouse = !mobile;
		useTouch = mobile;
	}

	public void OnClick ()
	{
		if (!isFiltering && gameObject.activeInHierarchy)
		{
			StartCoroutine(SpamFilterCoroutine());
		}
	}

	public void OnDisable()
	{
		// Restores input if the object is disabled mid-window; because this clears isFiltering, a
		// still-running coroutine's loop also ends.
		if (isFiltering)
			EnableInput();
	}

	private IEnumerator SpamFilterCoroutine ()
	{
		// realtimeSinceStartup keeps the window independent of Time.timeScale.
		enableTime = Time.realtimeSinceStartup + Delay;
		DisableInput();
		while (isFiltering && Time.realtimeSinceStartup < enableTime)
		{
			yield return null;
		}
		EnableInput();
	}

	private void DisableInput()
	{
		if (isFiltering)
			return;

		if (UICamera.eventHandler)
		{
			UICamera.eventHandler.useMouse = false;
			UICamera.eventHandler.useTouch = false;
		}
		isFiltering = true;
	}

	private void EnableInput()
	{
		if (!isFiltering)
			return;

		if (UICamera.eventHandler)
		{
			UICamera.eventHandler.useMouse = useMouse;
			UICamera.eventHandler.useTouch = useTouch;
		}
		isFiltering = false;
	}
}
