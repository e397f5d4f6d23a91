/*
 * Custom event for a login attempt: whether it succeeded and the service's error code.
 */
using System.Collections.Generic;

public class SWLoginEvent : CustomEvent
{
    public bool Success;
    public int ErrorCode;

    public SWLoginEvent() : base("SWLogin")
    {
    }

    public override Dictionary<string, string> Parameters
    {
        get
        {
            // Both values are always sent, including the error code on success.
            return new Dictionary<string, string>
            {
                { "Success", Success.ToString() },
                { "ErrorCode", ErrorCode.ToString() }
            };
        }
    }
}
