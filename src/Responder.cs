/// <summary>
/// The answer to a service request: Success or Error, then Complete, raised on a later frame
/// so callers attach their handlers after the request returns.
/// </summary>
public class Responder<T>
{
	public delegate void NotifySuccess(T result);
	public delegate void NotifyError(ErrorResult error);
	public delegate void NotifyComplete();

	public event NotifySuccess Success;
	public event NotifyError Error;
	public event NotifyComplete Complete;

	public void DispatchSuccess(T result)
	{
		if (Success != null)
		{
			Success(result);
		}
		DispatchComplete();
	}

	public void DispatchError(ErrorResult error)
	{
		if (Error != null)
		{
			Error(error);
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
