using System;
using UnityEngine;

/// <summary>
/// Something the player collects by touching it: a crystal, coins worth Value, or Value bonus
/// seconds on the clock. The HUD's spell effect flies from where it was.
/// </summary>
public class Pickup : MonoBehaviour
{
	public enum PickupType
	{
		Crystal,
		Coins,
		Time
	}

	public PickupType Type;
	public int Value = 1;

	public void OnTriggerEnter(Collider other)
	{
		if (other.tag != "Player")
		{
			return;
		}
		GameManager gameManager = Singleton<GameManager>.Instance;
		Vector3 screenPos = Singleton<OrbitalCameraController>.Instance.camera.WorldToScreenPoint(transform.position);
		switch (Type)
		{
			case PickupType.Crystal:
				gameManager.LocalPlayer.PickupCrystal();
				Singleton<CrystalSpellController>.Instance.Activate(screenPos);
				break;
			case PickupType.Coins:
				gameManager.LocalPlayer.PickupCoins(Value);
				break;
			case PickupType.Time:
				gameManager.Game.BonusTime += TimeSpan.FromSeconds(Value);
				Singleton<TimeSpellController>.Instance.Activate(screenPos);
				break;
		}
		PoolManager.Despawn(gameObject);
	}
}
