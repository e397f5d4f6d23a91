/// <summary>
/// 0 is the default suit; each other suit protects against one hazard.
/// </summary>
public enum SuitType
{
	Default = 0,
	Desert,
	Water,
	Ice,
	Lava
}
