/*
 * Gives this renderer the material matching the current suit type, checking at start and then
 * every second. The material changes only when the suit index differs from the stored one.
 */
using UnityEngine;

public class PlayerSuitMaterial : MonoBehaviour {

	public Material[] SuitMaterials;
	private int suitIndex;

	public void Start() {
		UpdateSuit();
		InvokeRepeating("UpdateSuit", 1, 1);
	}

	private void UpdateSuit() {
		PlayerSuit playerSuit = Singleton<LevelManager>.Instance.CurrentSuit;
		if (playerSuit == null) {
			return;
		}
		Suit suit = playerSuit.Suit;
		if (suit == null) {
			return;
		}
		int index = (int)suit.Type;
		if (index == suitIndex) {
			return;
		}
		renderer.material = SuitMaterials[index];
		suitIndex = index;
	}
}
