/*
 * Custom event for a password-reset request: whether it succeeded and the service's error code.
 */
using System.Collections.Generic;

public class SWForgotPasswordEvent : CustomEvent
{
    public bool Success;
    public int ErrorCode;

    public SWForgotPasswordEvent() : base("SWForgotPassword")
    {
    }

    public override Dictionary<string, string> Parameters
    {
        get
        {
            // ErrorCode is sent as a number string even when Success is true.
            return new Dictionary<string, string>
            {
                { "Success", Success.ToString() },
                { "ErrorCode", ErrorCode.ToString() }
            };
        }
    }
}
