/// <summary>
/// Pairs a suit with whether the player has unlocked it, which WearSuit requires.
/// </summary>
public class PlayerSuit
{
	public Suit Suit;
	public bool Unlocked;
}
