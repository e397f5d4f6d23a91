/// <summary>
/// Names the crystal, coin and time-left measures of a run.
/// </summary>
public enum ScoreType
{
	Crystals,
	Coins,
	TMinus
}
