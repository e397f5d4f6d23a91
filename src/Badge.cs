/// <summary>
/// A reward that the account service redeems once per account.
/// </summary>
[System.Serializable]
public class Badge
{
	public string Id;
	public string Name;
	public SuitType Type;
}
