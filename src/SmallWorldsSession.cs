using System;
using Valtatro.Golf.Services.SmallWorlds.Model;

/// <summary>
/// The account session, kept across scene loads: the user and the token the account service gave
/// at login. SessionExpired tells when the service no longer knows the token.
/// </summary>
public class SmallWorldsSession : Singleton<SmallWorldsSession>
{
	public event EventHandler SessionExpired;

	public string Token { get; private set; }
	public UserJson User { get; private set; }

	public bool LoggedIn
	{
		get { return Token != null; }
	}

	void Awake()
	{
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	public void Begin(string token, UserJson user)
	{
		Token = token;
		User = user;
	}

	public void End()
	{
		Token = null;
		User = null;
	}

	public void Expire()
	{
		End();
		if (SessionExpired != null)
		{
			SessionExpired(this, EventArgs.Empty);
		}
	}
}
