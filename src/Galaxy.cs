/// <summary>
/// A group of levels, locked until its crystal cost is paid; unlocking it unlocks its suit and the
/// suit's badge.
/// </summary>
public class Galaxy
{
	public string Id;
	public string Name;
	public int CrystalCost;
	public string SuitId;
}
