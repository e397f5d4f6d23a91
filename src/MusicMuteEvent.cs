/*
 * Custom event carrying the music mute state, with Mute sent as the text True or False.
 */
using System.Collections.Generic;

public class MusicMuteEvent : CustomEvent
{
    public bool Mute;

    public MusicMuteEvent() : base("MusicMute")
    {
    }

    public override Dictionary<string, string> Parameters
    {
        get { return new Dictionary<string, string> { { "Mute", Mute.ToString() } }; }
    }
}
