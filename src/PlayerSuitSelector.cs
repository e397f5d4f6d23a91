using System;
using UnityEngine;

public class PlayerSuitSelector : MonoBehaviour {

	public GameObject[] SuitOptions;
	private int suitIndex;

	public void Start() {
		// turn off all suit options
		foreach (GameObject obj in SuitOptions) {
			obj.SetActive(false);
		}
		// turn on default suit option
		SuitOptions[suitIndex].SetActive(true);
		// find the right option now and check again every second
		UpdateSuit();
		InvokeRepeating("UpdateSuit", 1, 1);

		Singleton<LevelManager>.Instance.LevelComplete += OnLevelComplete;
	}

	private void UpdateSuit() {
		// Checked every second so a suit change during the level swaps the visible model.
		int currentSuitIndex = (int)Singleton<LevelManager>.Instance.Suit.Type;
		if (currentSuitIndex == suitIndex) {
			return;
		}
		SuitOptions[suitIndex].SetActive(false);
		suitIndex = currentSuitIndex;
		SuitOptions[suitIndex].SetActive(true);
	}

	private void OnLevelComplete(object sender, EventArgs e) {
		gameObject.SetActive(false);
	}
}
