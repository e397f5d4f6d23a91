using UnityEngine;

public class PlayerShieldColor : MonoBehaviour {

	public Color[] Colors;

	public void Start() {
		// Set colors here so we get default colors set in inspector that don't get written back to the project 
		int suitIndex = (int)Singleton<LevelManager>.Instance.Suit.Type;
		particleSystem.startColor = Colors[suitIndex];
		// A colour with grayscale 0 (black) marks a suit with no shield, so the effect is hidden.
		if (particleSystem.startColor.grayscale == 0) {
			gameObject.SetActive(false);
		}
	}
}
