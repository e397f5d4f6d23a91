/*
 * Carries the score type and point count of one score change.
 */
using System;

public class ScoreEventArgs : EventArgs {

	public ScoreType Type;
	public int Points;

	public ScoreEventArgs(ScoreType type, int points) {
		Type = type;
		Points = points;
	}
}
