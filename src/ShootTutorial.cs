/*
 * Shows a tutorial object floating above the player at a fixed distance from the world origin,
 * hidden while the player aims and when the level completes, and replayed from the start of its
 * animation when aiming stops.
 */
using System;
using UnityEngine;

public class ShootTutorial : MonoBehaviour
{
	public float Altitude = 6;

	private Transform t;
	private Transform tPlayer;

	public void Start()
	{
		t = transform;
		tPlayer = Singleton<PlayerController>.Instance.transform;
		Singleton<PlayerController>.Instance.StartedAiming += OnStartedAiming;
		Singleton<PlayerController>.Instance.StoppedAiming += OnStoppedAiming;
		Singleton<GameManager>.Instance.Completed += OnLevelCompleted;
	}

	public void LateUpdate()
	{
		Transform tLaunchpad = Singleton<GameManager>.Instance.Launchpad.transform;
		
		Vector3 normal = tPlayer.position.normalized;
		Vector3 initialDirection = (tPlayer.position - tLaunchpad.position).normalized;
		// With a from launchpad to player and n as up, the double cross gives n(a·n) − a, the
		// surface part of a reversed, so the object faces back toward the launchpad.
		Vector3 tangent = Vector3.Cross(initialDirection, normal);
		Vector3 facing = Vector3.Cross(tangent, normal); // for the face side
		
		t.position = tPlayer.position.normalized * Altitude;
		t.LookAt(t.position + facing, normal);
	}

	void OnStartedAiming(object sender, EventArgs e)
	{
		gameObject.SetActive(false);
	}

	void OnStoppedAiming(object sender, EventArgs e)
	{
		gameObject.SetActive(true);
		
		if (animation != null)
		{
			animation.Rewind();
			animation.Play();
		}
	}

	void OnLevelCompleted(object sender, EventArgs e)
	{
		gameObject.SetActive(false);
	}
}
