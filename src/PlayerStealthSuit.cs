/*
 * Switches the suit between stealth and detected materials every 0.2 seconds. Detected is cleared
 * after each check, so it must be set again within every period to stay detected. While hidden,
 * the material's alpha flickers between 0.25 and 0.5.
 */
using UnityEngine;

public class PlayerStealthSuit : Singleton<PlayerStealthSuit> {

	public Renderer SuitRenderer;
	public Material DetectedMaterial;
	public Material StealthMaterial;

	public bool Detected;
	private bool lastDetected;
	private float updatePeriod = 0.2f;

	public void Start() {
		SuitRenderer.sharedMaterial = StealthMaterial;
		InvokeRepeating("UpdateDetection", 0, updatePeriod);
	}

	private void UpdateDetection() {
		bool changed = lastDetected != Detected;
		if (changed) {
			SuitRenderer.sharedMaterial = (Detected ? DetectedMaterial : StealthMaterial);
		}
		if (!Detected) {
			SuitRenderer.sharedMaterial.color = new Color(1, 1, 1, Random.Range(0.25f, 0.5f));
		}
		lastDetected = Detected;
		Detected = false;
	}
}
