/*
 * Draws the shot-aim indicator from a particle system and an optional first-child arrow.
 * UpdateIndicator takes an aim vector whose length is the shot power, hides everything at zero,
 * and tints by the level's suit, greying out when shooting is not allowed.
 */
using UnityEngine;

public class PlayerAim : MonoBehaviour {

	public float PowerScale = 5;

	private Transform arrow;

	public Color[] SuitColors;
	private Color disabledColor = new Color(0.25f, 0.25f, 0.25f, 1);

	public void Start() {
		arrow = transform.GetChild(0);
		SetIndicatorVisible(false);
	}

	public void Update() {
	}

	public void StartIndicator() {
	}

	public void UpdateIndicator(Vector3 aim, bool enabled) {
		Vector3 dir = aim.normalized;
		float pow = aim.magnitude;

		SetIndicatorVisible(pow > 0);

		if (pow == 0) {
			return;
		}

		// Width caps at 1 from power 0.5 up while length keeps growing; e.g. power 0.3 gives scale
		// (0.6, 1, 1.5) with PowerScale 5.
		transform.localScale = new Vector3(Mathf.Min(1, pow * 2), 1, pow * PowerScale);
		transform.rotation = Quaternion.LookRotation(dir, transform.position.normalized);

		particleSystem.playbackSpeed = 0.1f + pow * 0.9f;

		int suitIndex = (int)Singleton<LevelManager>.Instance.Suit.Type;
		Color col = SuitColors[suitIndex];
		Color col2 = enabled ? col : disabledColor;

		if (arrow && arrow.renderer) {
			arrow.renderer.sharedMaterial.color = col2;
		}
		particleSystem.renderer.sharedMaterial.color = col2;
	}

	public void StopIndicator() {
		SetIndicatorVisible(false);
	}

	private void SetIndicatorVisible(bool visible) {
		renderer.enabled = visible;
		if (arrow && arrow.renderer) {
			arrow.renderer.enabled = visible;
		}
	}
}
