/// <summary>
/// The answer to ConfigManager.Load: Success with the document or Error with a message, then
/// Complete, on a later frame.
/// </summary>
public class ConfigResponder
{
	public delegate void NotifySuccess(Config config);
	public delegate void NotifyError(string message);
	public delegate void NotifyComplete();

	public event NotifySuccess Success;
	public event NotifyError Error;
	public event NotifyComplete Complete;

	public void DispatchSuccess(Config config)
	{
		if (Success != null)
		{
			Success(config);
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
