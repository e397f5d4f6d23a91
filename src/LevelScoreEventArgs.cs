/*
 * Carries the run given to LevelManager.CompleteLevel to LevelComplete listeners.
 */
using System;

public class LevelScoreEventArgs : EventArgs
{
	public LevelScore Score;

	public LevelScoreEventArgs(LevelScore score)
	{
		Score = score;
	}
}
