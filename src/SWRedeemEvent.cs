/*
 * Custom event for a badge redeem: success, the service's error code and the badge.
 */
using System.Collections.Generic;

public class SWRedeemEvent : CustomEvent
{
    public bool Success;
    public int ErrorCode;
    public string Badge;

    public SWRedeemEvent() : base("SWRedeem")
    {
    }

    public override Dictionary<string, string> Parameters
    {
        get
        {
            // If Badge is null, the dictionary holds a null value for that key.
            return new Dictionary<string, string>
            {
                { "Success", Success.ToString() },
                { "ErrorCode", ErrorCode.ToString() },
                { "Badge", Badge }
            };
        }
    }
}
