/*
 * Custom event carrying a Mute flag, which is sent as the text True or False.
 */
using System.Collections.Generic;

public class MuteEvent : CustomEvent
{
    public bool Mute;

    public MuteEvent() : base("Mute")
    {
    }

    public override Dictionary<string, string> Parameters
    {
        get { return new Dictionary<string, string> { { "Mute", Mute.ToString() } }; }
    }
}
