/*
 * Keeps its object active only while a game is in play, matching the game's state at Start and
 * turning on when a level starts.
 */
using System;
using UnityEngine;

public class ActiveInGame : MonoBehaviour
{
	private bool deactivate;

	public void Start()
	{
		Singleton<GameManager>.Instance.Started += OnLevelStarted;
		Singleton<GameManager>.Instance.Ended += OnLevelEnded;
		gameObject.SetActive(Singleton<GameManager>.Instance.Game.InPlay);
	}

	public void Update()
	{
		// The Ended handler only sets a flag, so the object turns off on its next Update; a
		// Started event before then clears the flag and keeps it on.
		if (deactivate)
			gameObject.SetActive(false);
	}

	void OnLevelStarted(object sender, EventArgs e)
	{
		gameObject.SetActive(true);
		deactivate = false;
	}

	void OnLevelEnded(object sender, EventArgs e)
	{
		deactivate = true;
	}
}
