/// <summary>
/// One completed run of a level: its score, the seconds left on the clock and the crystals held.
/// </summary>
public class LevelScore
{
	public int Score;
	public int TMinus;
	public int Crystals;
}
