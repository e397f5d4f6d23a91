/// <summary>
/// A level of the game's content: the scene it plays in and the time allowed to reach the
/// launchpad.
/// </summary>
public class Level
{
	public string Id;
	public string Name;
	public string GalaxyId;
	public string Scene;
	public int AllowedTime;
}
