/*
 * Holds the local player's crystal, coin and score counts and registers with the game manager on
 * Start. Each pickup adds to the total score and to a per-type breakdown, firing ScoreChanged
 * before the pickup's own event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerState : MonoBehaviour {

	public int OldCrystals;
	public int Crystals;
	public int Coins;
	public int Score;
	public Dictionary<ScoreType, int> ScoreComposition = new Dictionary<ScoreType, int>();

	public event EventHandler CrystalsChanged;
	public event EventHandler CoinsChanged;
	public event EventHandler ScoreChanged;

	public void Start() {
		// Keeps the level's stored crystal count read at start, while Crystals counts pickups in
		// this run.
		OldCrystals = Singleton<LevelManager>.Instance.CurrentLevel.Crystals;
		Singleton<GameManager>.Instance.RegisterPlayer(this);
	}

	public void PickupCrystal() {
		Crystals++;
		AddToScore(ScoreType.Crystals, 100);
		if (CrystalsChanged != null) {
			CrystalsChanged(this, EventArgs.Empty);
		}
	}

	public void PickupCoins(int value) {
		Coins += value;
		AddToScore(ScoreType.Coins, value);
		if (CoinsChanged != null) {
			CoinsChanged(this, EventArgs.Empty);
		}
	}

	public void AddToScore(ScoreType type, int points) {
		// Replaces the entry with the summed value; e.g. 100 stored plus 100 stores 200.
		if (ScoreComposition.ContainsKey(type)) {
			int pointsOld;
			ScoreComposition.TryGetValue(type, out pointsOld);
			ScoreComposition.Remove(type);
			ScoreComposition.Add(type, pointsOld + points);
		} else {
			ScoreComposition.Add(type, points);
		}

		Score += points;
		if (ScoreChanged != null) {
			ScoreChanged(this, new ScoreEventArgs(type, points));
		}
	}

	public void StartInPlay() {
	}

	public void StopInPlay() {
	}
}
