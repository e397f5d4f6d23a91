/// <summary>
/// The answer to a purchase or a restore: Success or Error with a message, then
/// Complete, on a later frame.
/// </summary>
public class IapResponder
{
	public delegate void NotifySuccess(string message);
	public delegate void NotifyError(string message);
	public delegate void NotifyComplete();

	public event NotifySuccess Success;
	public event NotifyError Error;
	public event NotifyComplete Complete;

	public void DispatchSuccess(string message)
	{
		if (Success != null)
		{
			Success(message);
		}
		DispatchComplete();
	}

	public void DispatchError(string message)
	{
		if (Error != null)
		{
			Error(message);
		}
		DispatchComplete();
	}

	private void DispatchComplete()
	{
		if (Complete != null)
		{
			Complete();
		}
	}
}
