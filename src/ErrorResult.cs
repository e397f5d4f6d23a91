/// <summary>
/// A failed service answer. Message falls back to the text of the code when none was given.
/// </summary>
public class ErrorResult
{
	public int Code;

	private string message;

	public string Message
	{
		get
		{
			if (message != null)
			{
				return message;
			}
			switch (Code)
			{
				case 5: return "This badge has already been redeemed.";
				case 301: return "Please enter a valid email address.";
				case 303: return "Incorrect password.";
				case 306: return "No account uses that email address.";
				case 400: return "The request was not valid.";
				case 401: return "Your session has expired, please log in again.";
				default: return "Something went wrong, please try again.";
			}
		}
		set
		{
			message = value;
		}
	}
}
