namespace Quality
{
	/// <summary>
	/// Auto leaves the choice to detection; the others match the engine's quality levels by index.
	/// </summary>
	public enum Level
	{
		Auto = -1,
		Fastest = 0,
		Fast = 1,
		Simple = 2,
		Good = 3,
		Beautiful = 4,
		Fantastic = 5
	}
}
