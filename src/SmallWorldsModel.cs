/*
 * Connects the account services to the bound view model for sign-in and badge redemption. Start
 * must run after ViewModel is assigned. It loads the saved credentials for the current site and
 * subscribes to session expiry and level events. Then it either tries an automatic login or copies
 * the already signed-in user into the view. Login, logout and session expiry all end in
 * UpdateUser, which fills or clears the user fields. CheckRedeemable counts unlocked, unredeemed
 * badges to drive the Redeemable flag and the alert count. It runs again on each unlock and after
 * each redemption.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Valtatro.Golf.GUI.SmallWorlds;
using EZData;
using Valtatro.Golf.Services.SmallWorlds.Model;

public class SmallWorldsModel : Singleton<SmallWorldsModel>, ISmallWorldsModel
{
	public const string SAVE_KEY_SMALLWORLDS = "swsavedata";
	public const string SAVE_KEY_MINIMUNDOS = "mmsavedata";

	private SmallWorldsManager swManager;
	private LevelManager levelManager;
	private SmallWorldsSaveData saveData;

	public event EventHandler ShowDialogChange;

	public SmallWorldsViewModel ViewModel { get; set; }
	public Material AvatarThumbMaterial;

	public SmallWorldsModel()
	{
	}

	private bool _showDialog;
	/// <summary>
	/// ShowDialogChange fires only when the value really changes, so setting the same value twice
	/// raises no event.
	/// </summary>
	public bool ShowDialog {
		get { return _showDialog; }
		set {
			if (_showDialog == value) {
				return;
			}

			_showDialog = value;

			if (ShowDialogChange != null)
			{
				ShowDialogChange(this, EventArgs.Empty);
			}
		}
	}

	public List<PlayerBadge> PlayerBadges {
		get {
			return levelManager.PlayerBadges;
		}
	}

	private string Site {
		get {
			return Singleton<SmallWorldsManager>.Instance.Site;
		}
	}

	/// <summary>
	/// Each site's credentials are stored under their own key. A different Site value reads and
	/// writes a different saved record.
	/// </summary>
	private string SaveDataKey {
		get {
			if (Site == "minimundos")
			{
				return SAVE_KEY_MINIMUNDOS;
			}
			return SAVE_KEY_SMALLWORLDS;
		}
	}

	public void Start()
	{
		// Load reads Site through the manager singleton, not through swManager, so it can run
		// before swManager is assigned.
		saveData = Load ();

		swManager = Singleton<SmallWorldsManager>.Instance;

		levelManager = Singleton<LevelManager>.Instance;
		Singleton<SmallWorldsSession>.Instance.SessionExpired += OnSessionExpired;
		levelManager.Unlock += OnUnlock;
		levelManager.Loading += OnLoading;

		ViewModel.context.AccountButton.Visible = true;

		// If no session exists, Init may log in again with stored credentials. Otherwise the
		// existing session user is shown straight away.
		if (!Singleton<SmallWorldsSession>.Instance.LoggedIn) {
			Init();
		}
		else
		{
			UpdateUser (Singleton<SmallWorldsSession>.Instance.User);
		}

		CheckRedeemable ();
	}

	public Responder<ServiceResult> Logout()
	{
		Responder<ServiceResult> responder = swManager.Logout ();

		// Stored credentials are removed as soon as logout is requested, whatever the server
		// answers. The user view is cleared only on a successful response.
		DeleteCredentials ();
		responder.Success += OnLogout;

		return responder;
	}

	public Responder<UserJson> Login(LoginJson credentials)
	{
		Responder<UserJson> responder = swManager.Login (credentials);

		// Credentials are saved only after the server accepts them, so a failed login never
		// overwrites the stored ones.
		responder.Success += delegate { SaveCredentials (credentials); };
		responder.Success += UpdateUser;

		return responder;
	}

	public Responder<ServiceResult> ForgotPassword(string email)
	{
		return swManager.ForgotPassword (email);
	}

	public Responder<ServiceResult> Redeem(string token)
	{
		return swManager.Redeem (token);
	}

	/// <summary>
	/// Marks the local badge with this token as redeemed, then recounts so the alert count drops.
	/// </summary>
	public void Redeemed(string token)
	{
		PlayerBadge playerBadge = levelManager.GetPlayerBadge (token);
		levelManager.RedeemedBadge (playerBadge);
		CheckRedeemable ();
	}

	public void DeleteCredentials()
	{
		saveData.Credentials = null;
		Save ();
	}

	public void SaveCredentials(LoginJson credentials)
	{
		saveData.Credentials = credentials;
		Save ();
	}

	public LoginJson GetCredentials()
	{
		return saveData.Credentials;
	}

	public void CheckRedeemable()
	{
		// Example: three badges, two unlocked, one of those already redeemed. The result is
		// AlertCount 1 and Redeemable true.
		int alertCount = 0;
		bool canRedeem = false;

		foreach (PlayerBadge playerBadge in PlayerBadges) {
			if (playerBadge.Unlocked && !playerBadge.Redeemed) {
				canRedeem = true;
				alertCount++;
			}
		}

		ViewModel.context.Redeemable = canRedeem;
		ViewModel.context.AlertCount = alertCount;
	}
	
	/// <summary>
	/// Does nothing when signed out or when nothing is redeemable. Otherwise it switches the
	/// selected dialog to the redeem dialog.
	/// </summary>
	public void RedeemRewards ()
	{	
		if (!ViewModel.context.User.LoggedIn) {
			return;
		}
		
		if (ViewModel.context.Redeemable) {
			ViewModel.context.SelectedDialog = ViewModel.context.RedeemDialog;
		}
	}

	private void Init()
	{
		LoginJson credentials = GetCredentials ();
		// Automatic login needs stored credentials that include an email. Without them the user
		// stays signed out.
		if (credentials == null || credentials.Email == null) {
			return;
		}

		Responder<UserJson> responder = swManager.Login (credentials);
		responder.Success += InitLoginSuccess;
	}

	private void InitLoginSuccess(UserJson user)
	{
		UpdateUser (user);
	}

	private void UpdateUser(UserJson user)
	{
		// A null user means signed out. The names are cleared and NameInstance is set to -1.
		if (user == null)
		{
			ViewModel.context.User.LoggedIn = false;
			ViewModel.context.User.FirstName = null;
			ViewModel.context.User.LastName = null;
			ViewModel.context.User.FullName = null;
			ViewModel.context.User.DefaultAvatar.FirstName = null;
			ViewModel.context.User.DefaultAvatar.LastName = null;
			ViewModel.context.User.DefaultAvatar.NameInstance = -1;
			ViewModel.context.User.DefaultAvatar.FullName = null;
			return;
		}

		// The 100 by 100 thumbnail loads asynchronously. ThumbReady becomes true only when
		// DefaultAvatarThumbSuccess runs.
		Responder<Texture2D> ImageResponder = swManager.LoadTexture(user.DefaultAvatar.ThumbUrl, 100, 100);
		ImageResponder.Success += DefaultAvatarThumbSuccess;

		ViewModel.context.User.LoggedIn = true;
		ViewModel.context.User.FirstName = user.FirstName.ToLower();
		ViewModel.context.User.LastName = user.LastName.ToLower();
		ViewModel.context.User.FullName = (user.FirstName + " " + user.LastName).ToLower();

		ViewModel.context.User.DefaultAvatar.FirstName = user.DefaultAvatar.FirstName.ToLower();
		ViewModel.context.User.DefaultAvatar.LastName = user.DefaultAvatar.LastName.ToLower();
		ViewModel.context.User.DefaultAvatar.NameInstance = user.DefaultAvatar.NameInstance;
		// The avatar FullName is optional. When it is null, the previous view value is kept.
		if (user.DefaultAvatar.FullName != null) {
			ViewModel.context.User.DefaultAvatar.FullName = user.DefaultAvatar.FullName.ToLower();
		}
	}

	private void DefaultAvatarThumbSuccess (Texture2D texture)
	{
		AvatarThumbMaterial.mainTexture = texture;

		ViewModel.context.User.DefaultAvatar.ThumbReady = true;
	}

	private void OnLogout(ServiceResult r)
	{
		UpdateUser (null);
	}

	private void OnSessionExpired(object sender, EventArgs e)
	{
		UpdateUser (null);
	}


	private void OnUnlock(object sender, EventArgs e)
	{
		CheckRedeemable ();
	}

	private void OnLoading(object sender, EventArgs e)
	{
		ViewModel.context.AccountButton.Visible = false;
	}

	private void Save ()
	{
		Singleton<SaveManager>.Instance.Save (SaveDataKey, saveData);
	}

	/// <summary>
	/// Returns a fresh object filled by SaveManager from the record under the current site's key.
	/// </summary>
	public SmallWorldsSaveData Load ()
	{
		SmallWorldsSaveData newSaveData = new SmallWorldsSaveData ();
		Singleton<SaveManager>.Instance.Load (SaveDataKey, newSaveData);
		return newSaveData;
	}

}
