// Stand-in for the Etcetera plugin's native Android alert: the alert is printed and waits for an
// answer, which the host's alert command (or a test) gives through Answer; the answer's event
// arrives on a later frame.
using System;
using UnityEngine;

public static class EtceteraAndroid
{
	public static string[] Buttons { get; private set; }

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Buttons = negativeButton == null ? new[] { positiveButton } : new[] { positiveButton, negativeButton };
		Console.WriteLine("[alert] " + title + ": " + message + " [" + string.Join("] [", Buttons) + "]");
	}

	public static void showAlert(string title, string message, string positiveButton)
	{
		showAlert(title, message, positiveButton, null);
	}

	/// <summary>Answers the open alert with a button's title, or cancels it with null.</summary>
	public static void Answer(string button)
	{
		if (Buttons == null)
		{
			return;
		}
		Buttons = null;
		Engine.Post(() =>
		{
			if (button == null)
			{
				if (EtceteraAndroidManager.alertCancelledEvent != null)
				{
					EtceteraAndroidManager.alertCancelledEvent();
				}
			}
			else if (EtceteraAndroidManager.alertButtonClickedEvent != null)
			{
				EtceteraAndroidManager.alertButtonClickedEvent(button);
			}
		});
	}
}

public static class EtceteraAndroidManager
{
	public static Action<string> alertButtonClickedEvent;
	public static Action alertCancelledEvent;
}
