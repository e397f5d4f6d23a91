using System.Collections.Generic;

/// <summary>
/// An analytics event. Subclasses build Parameters from their fields when it is read, so fields
/// set after construction are included.
/// </summary>
public class CustomEvent
{
    public string Name;
    public bool IsCheckpoint;

    public CustomEvent(string name)
    {
        Name = name;
    }

    public virtual Dictionary<string, string> Parameters
    {
        get { return new Dictionary<string, string>(); }
    }
}
