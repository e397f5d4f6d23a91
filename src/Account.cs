/// <summary>
/// Holds an account's crystal count.
/// </summary>
public class Account
{
	public int Crystals;
}
