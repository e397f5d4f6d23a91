/// <summary>
/// The states of a crystal: empty, inactive or active.
/// </summary>
public enum CrystalState
{
    Empty,
    Inactive,
    Active
}
