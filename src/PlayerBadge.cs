/// <summary>
/// The player's state for one badge: whether it is unlocked and whether it is redeemed.
/// </summary>
public class PlayerBadge
{
	public Badge Badge;
	public bool Unlocked;
	public bool Redeemed;
}
