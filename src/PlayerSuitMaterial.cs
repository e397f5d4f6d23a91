using UnityEngine;

public class PlayerSuitMaterial : MonoBehaviour {

	public Material[] SuitMaterials;
	private int suitIndex;

	public void Start() {
		UpdateSuit();
		InvokeRepeating("UpdateSuit", 1, 1);
	}

	private void UpdateSuit() {
		PlayerSuit suitD = Singleton<LevelManager>.Instance.CurrentSuit;
		if (suitD == null) {
			return;
		}
		Suit suit = suitD.Suit;
		if (suit == null) {
			return;
		}
		int index = (int)suit.Type;
		// suitIndex starts at 0, so suit type 0 is never applied here and keeps the renderer's own
		// material.
		if (index == suitIndex) {
			return;
		}
		renderer.material = SuitMaterials[index];
		suitIndex = index;
	}
}
