/*
 * Tests the menu's account dialogs against a local backend server that is kept in the server field
 * for the whole test. Each test calls StartMenu to load the preloader. It then works through
 * Account, which reads the context of the SmallWorldsViewModel found in the scene. Answers are
 * awaited by polling Loading flags with RunUntil. Login, validation, forgotten passwords, logout,
 * badge redemption and session expiry are covered, along with what survives a Restart, such as
 * saved credentials.
 */
using UnityEngine;
using Valtatro.Golf.GUI.SmallWorlds;
using Xunit;

public class AccountTests : World
{
	/// <summary>
	/// Reused by later StartMenu calls in the same test, so a Restart followed by StartMenu still
	/// talks to the same server, with its accounts and sessions.
	/// </summary>
	private BackendServer server;

	/// <summary>
	/// Looked up on every access, so after Restart and StartMenu it reads the new scene's view
	/// model rather than an old one.
	/// </summary>
	private Root Account { get { return Find<SmallWorldsViewModel>().context; } }

	private void StartMenu()
	{
		// The null coalescing keeps the first server started. Passing null gives the default
		// config, whereas the advertising tests pass a JSON string.
		server = server ?? StartServer(null);
		Load("Preloader");
		// Half a second of engine time lets the preloader run before any dialog is touched.
		Engine.Run(0.5f);
	}

	private LoginDialog Login(string email, string password)
	{
		// When nobody is logged in, calling Account first gives the login dialog. Once logged in,
		// the same call selects AccountDialog, as the logout test checks.
		Account.Account();
		LoginDialog dialog = Account.LoginDialog;
		dialog.Email = email;
		dialog.Password = password;
		dialog.Login();
		// Waits up to 10 seconds for the request to finish, and the assertion fails the test on a
		// timeout. The dialog is returned so callers can check its error flags.
		Assert.True(RunUntil(() => !dialog.Loading, 10));
		return dialog;
	}

	[Fact]
	public void LoginShowsTheUserAndSavesTheCredentials()
	{
		StartMenu();

		LoginDialog dialog = Login("player@example.com", "secret");

		Assert.False(dialog.Error);
		Assert.True(Account.User.LoggedIn);
		Assert.Equal("pat player", Account.User.FullName);
		Assert.Equal("rocket", Account.User.DefaultAvatar.LastName);
		Assert.Null(Account.SelectedDialog);
		Assert.False(Find<SmallWorldsModel>().ShowDialog);
		Assert.Equal("player@example.com", Find<SmallWorldsModel>().GetCredentials().Email);
		// The avatar thumbnail is loaded after login has finished, so it needs its own wait.
		Assert.True(RunUntil(() => Account.User.DefaultAvatar.ThumbReady, 10));
	}

	[Fact]
	public void TheServiceErrorsFlagTheirFields()
	{
		StartMenu();

		LoginDialog dialog = Login("nobody@example.com", "secret");
		Assert.True(dialog.InvalidEmail);
		// The expected text is the message of an ErrorResult with code 306, in lower case, which
		// the dialog must show as its ErrorMessage.
		Assert.Equal(new ErrorResult { Code = 306 }.Message.ToLower(), dialog.ErrorMessage);

		// The same dialog is reused here, so InvalidEmail being false shows that the earlier
		// failure's flag was cleared by the new attempt.
		dialog = Login("player@example.com", "wrong");
		Assert.True(dialog.InvalidPassword);
		Assert.False(dialog.InvalidEmail);
		Assert.False(Account.User.LoggedIn);
	}

	[Fact]
	public void ABadEmailOrAnEmptyPasswordIsRefusedBeforeAnyRequest()
	{
		StartMenu();
		Account.Account();
		LoginDialog dialog = Account.LoginDialog;

		dialog.Email = "not an email";
		dialog.Password = "secret";
		dialog.Login();
		Assert.True(dialog.InvalidEmail);
		// Loading stays false, which shows the input was refused before any request started; that
		// is why no RunUntil wait is needed.
		Assert.False(dialog.Loading);

		dialog.Email = "player@example.com";
		dialog.Password = "";
		dialog.Login();
		Assert.True(dialog.InvalidPassword);
		Assert.False(dialog.Loading);
	}

	[Fact]
	public void ForgotPasswordSucceedsForAKnownEmailOnly()
	{
		StartMenu();
		// Assigning SelectedDialog opens the forgot-password dialog directly, without going
		// through Account.
		Account.SelectedDialog = Account.ForgotPasswordDialog;
		ForgotPasswordDialog dialog = Account.ForgotPasswordDialog;

		dialog.Email = "nobody@example.com";
		dialog.Submit();
		Assert.True(RunUntil(() => !dialog.Loading, 10));
		Assert.True(dialog.InvalidEmail);

		dialog.Email = "player@example.com";
		dialog.Submit();
		Assert.True(RunUntil(() => !dialog.Loading, 10));
		Assert.True(dialog.Success);
		// After a success, Done returns the user to the login dialog.
		dialog.Done();
		Assert.Equal(Account.LoginDialog, Account.SelectedDialog);
	}

	[Fact]
	public void LogoutForgetsTheUserAndTheNextStartStillWorks()
	{
		StartMenu();
		Login("player@example.com", "secret");
		Account.Account();
		Assert.Equal(Account.AccountDialog, Account.SelectedDialog);

		Account.AccountDialog.Logout();
		Assert.True(RunUntil(() => !Account.AccountDialog.Loading, 10));

		Assert.False(Account.User.LoggedIn);
		Assert.Null(Account.SelectedDialog);
		// Restart followed by StartMenu acts as a fresh app start. GetCredentials returning null
		// there shows that logout deleted the saved credentials.
		Restart();
		StartMenu();
		Assert.Null(Find<SmallWorldsModel>().GetCredentials());
		Assert.False(Account.User.LoggedIn);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SavedCredentialsLogInAtTheNextStart()
	{
		StartMenu();
		Login("player@example.com", "secret");

		Restart();
		StartMenu();

		// There is no Login call in this run: the credentials saved by the first run log the user
		// in on their own at start.
		Assert.True(RunUntil(() => Account.User.LoggedIn, 10));
		Assert.Equal("pat", Account.User.FirstName);
	}

	[Fact]
	public void ABadgeIsRedeemedOncePerAccount()
	{
		StartMenu();
		LevelManager levels = Find<LevelManager>();
		levels.UnlockEverything();
		Find<SmallWorldsModel>().CheckRedeemable();
		// After UnlockEverything, CheckRedeemable counts 5 alerts even while the user is logged
		// out.
		Assert.Equal(5, Account.AlertCount);
		Login("player@example.com", "secret");
		// Logging in with a badge waiting to be redeemed makes the redeem dialog the selected one
		// at once.
		Assert.Equal(Account.RedeemDialog, Account.SelectedDialog);
		Assert.True(RunUntil(() => !Account.RedeemDialog.Loading, 10));

		Assert.True(Account.RedeemDialog.Success);
		Assert.True(levels.GetPlayerBadge("badge-desert").Redeemed);
		Assert.False(Account.Redeemable);
		Assert.Equal(0, Account.AlertCount);

		// Clearing the local Redeemed flag and selecting the dialog again requests a second
		// redemption for the same account. The server refuses it, and the flag ends up true again.
		levels.GetPlayerBadge("badge-desert").Redeemed = false;
		Account.SelectedDialog = null;
		Account.SelectedDialog = Account.RedeemDialog;
		Assert.True(RunUntil(() => !Account.RedeemDialog.Loading, 10));

		Assert.True(Account.RedeemDialog.Error);
		Assert.Equal("badges can only be redeemed once per account", Account.RedeemDialog.ErrorMessage);
		Assert.True(levels.GetPlayerBadge("badge-desert").Redeemed);
	}

	[Fact]
	public void AnExpiredSessionLogsTheUserOut()
	{
		StartMenu();
		Login("player@example.com", "secret");
		Find<LevelManager>().UnlockEverything();
		// Once sessions are expired on the server, the next request, made by opening the redeem
		// dialog, logs out both the user and SmallWorldsSession.
		server.ExpireSessions();

		Account.SelectedDialog = Account.RedeemDialog;
		Assert.True(RunUntil(() => !Account.RedeemDialog.Loading, 10));

		Assert.False(Account.User.LoggedIn);
		Assert.False(Find<SmallWorldsSession>().LoggedIn);
	}
}
