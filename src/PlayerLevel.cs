using System.Collections.Generic;

/// <summary>
/// The player's record of a level: the best crystals held and every score of this session's runs
/// and the saved best ones.
/// </summary>
public class PlayerLevel
{
	public Level Level;
	public int Crystals;
	public List<LevelScore> Scores = new List<LevelScore>();
	public LevelScore BestScore;
	public LevelScore BestTMinus;

	public void AddScore(LevelScore score)
	{
		Scores.Add(score);
		if (BestScore == null || score.Score > BestScore.Score)
		{
			BestScore = score;
		}
		if (BestTMinus == null || score.TMinus > BestTMinus.TMinus)
		{
			BestTMinus = score;
		}
		if (score.Crystals > Crystals)
		{
			Crystals = score.Crystals;
		}
	}
}
