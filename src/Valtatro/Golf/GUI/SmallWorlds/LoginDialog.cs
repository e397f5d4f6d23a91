using System;
using UnityEngine;
using EZData;
using Valtatro.Golf.Services.SmallWorlds.Model;
using System.Text.RegularExpressions;

namespace Valtatro.Golf.GUI.SmallWorlds
{
	/// <summary>
	/// Login dialog.
	/// </summary>
	public class LoginDialog : Dialog
	{
		private Root root;

		/// <summary>
		/// Login dialog constructor
		/// </summary>
		/// <param name="root">The root GUI controller.</param>
		public LoginDialog (Root root)
		{
			this.root = root;
			// Both handlers recompute visibility, so the terms link hides whenever a request is
			// running or an error is shown.
			LoadingProperty.OnChange += UpdateTermsOfService;
			ErrorProperty.OnChange += UpdateTermsOfService;

			// Set directly because the initial Loading and Error values raise no change events to
			// compute it.
			ShowTermsOfService = true;
		}
	
		/// <summary>
		/// Email data property.
		/// </summary>
		private readonly EZData.Property<string> _privateEmailProperty = new EZData.Property<string>();

		public EZData.Property<string> EmailProperty
		{
			get { return _privateEmailProperty; }
		}

		public string Email
		{
			get { return EmailProperty.GetValue(); }
			set { EmailProperty.SetValue(value); }
		}
	
		/// <summary>
		/// Password data property.
		/// </summary>
		private readonly EZData.Property<string> _privatePasswordProperty = new EZData.Property<string>();

		public EZData.Property<string> PasswordProperty
		{
			get { return _privatePasswordProperty; }
		}

		public string Password
		{
			get { return PasswordProperty.GetValue(); }
			set { PasswordProperty.SetValue(value); }
		}
	
		/// <summary>
		/// Show terms or service data property. True if the terms of service button is shown in the login
		/// dialog.
		/// </summary>
		private readonly EZData.Property<bool> _privateShowTermsOfServiceProperty = new EZData.Property<bool>();

		public EZData.Property<bool> ShowTermsOfServiceProperty
		{
			get { return _privateShowTermsOfServiceProperty; }
		}

		public bool ShowTermsOfService
		{
			get { return ShowTermsOfServiceProperty.GetValue(); }
			set { ShowTermsOfServiceProperty.SetValue(value); }
		}
	
		/// <summary>
		/// Loading data property.
		/// </summary>
		private readonly EZData.Property<bool> _privateLoadingProperty = new EZData.Property<bool>();

		public EZData.Property<bool> LoadingProperty
		{
			get { return _privateLoadingProperty; }
		}

		public bool Loading
		{
			get { return LoadingProperty.GetValue(); }
			set { LoadingProperty.SetValue(value); }
		}
	
		/// <summary>
		/// Error data property.
		/// </summary>
		private readonly EZData.Property<bool> _privateErrorProperty = new EZData.Property<bool>();

		public EZData.Property<bool> ErrorProperty
		{
			get { return _privateErrorProperty; }
		}

		public bool Error
		{
			get { return ErrorProperty.GetValue(); }
			set { ErrorProperty.SetValue(value); }
		}
	
		/// <summary>
		/// Error message data property.
		/// </summary>
		private readonly EZData.Property<string> _privateErrorMessageProperty = new EZData.Property<string>();

		public EZData.Property<string> ErrorMessageProperty
		{
			get { return _privateErrorMessageProperty; }
		}

		public string ErrorMessage
		{
			get { return ErrorMessageProperty.GetValue(); }
			set { ErrorMessageProperty.SetValue(value); }
		}
	
		/// <summary>
		/// Invalid email data property.
		/// </summary>
		private readonly EZData.Property<bool> _privateInvalidEmailProperty = new EZData.Property<bool>();

		public EZData.Property<bool> InvalidEmailProperty
		{
			get { return _privateInvalidEmailProperty; }
		}

		public bool InvalidEmail
		{
			get { return InvalidEmailProperty.GetValue(); }
			set { InvalidEmailProperty.SetValue(value); }
		}


		/// <summary>
		/// Invalid password data property.
		/// </summary>
		private readonly EZData.Property<bool> _privateInvalidPasswordProperty = new EZData.Property<bool>();

		public EZData.Property<bool> InvalidPasswordProperty
		{
			get { return _privateInvalidPasswordProperty; }
		}

		public bool InvalidPassword
		{
			get { return InvalidPasswordProperty.GetValue(); }
			set { InvalidPasswordProperty.SetValue(value); }
		}
	
		/// <summary>
		/// GUI action is a dialog backward button click for login dialog.
		/// Sets the selected dialog to the redeem dialog and clears form.
		/// </summary>
		public override void Back ()
		{
			// Back leaves for the redeem dialog and resets every error flag so the form is clean
			// when reopened; entered email and password are kept.
			root.SelectedDialog = root.RedeemDialog;
			Loading = false;
			Error = false;
			ErrorMessage = string.Empty;
			InvalidEmail = false;
			InvalidPassword = false;
		}
	
		/// <summary>
		/// GUI action when the Login button is pressed in the login dialog.
		/// </summary>
		public void Login ()
		{
			// Loading goes up first and each early return from validation must lower it, since
			// LoginComplete only runs after a request is sent.
			Loading = true;
			Error = false;
			ErrorMessage = string.Empty;
			InvalidEmail = false;
			InvalidPassword = false;

			if (!Validate())
			{
				Loading = false;
				return;
			}

			LoginJson json = new LoginJson();
			json.Email = this.Email;
			json.Password = this.Password;
			// RememberMe is always sent as true; the dialog offers no choice.
			json.RememberMe = true;
			Responder<UserJson> responder = root.Model.Login(json);
			responder.Error += LoginError;
			responder.Success += LoginSuccess;
			// Complete fires after either Error or Success, so Loading is cleared here and not in
			// those handlers.
			responder.Complete += LoginComplete;
		}
	
		/// <summary>
		/// GUI action when the Forgot Password button is pressed.
		/// </summary>
		public void ForgotPassword ()
		{
			root.SelectedDialog = root.ForgotPasswordDialog;
		}
	
		/// <summary>
		/// GUI action when Terms of Service button is clicked. Redirects to terms of service web page.
		/// </summary>
		public void TermsOfService ()
		{
			Application.OpenURL("http://www.gamestudio.example/gopherlaunch/tos");
		}

		private bool Validate()
		{
			// Email is checked before password, so only the first failing field is flagged and its
			// message shown.
			if (!IsValidEmail (this.Email)) {
				Error = true;
				InvalidEmail = true;
				ErrorMessage = new ErrorResult { Code = 301 }.Message.ToLower();
				return false;
			}

			// Only an empty password is rejected locally; length or content rules are left to the
			// service.
			if (this.Password == null || this.Password.Length == 0) {
				Error = true;
				InvalidPassword = true;
				// Uses the message for code 303, the same code the service uses to flag the
				// password field.
				ErrorMessage = new ErrorResult { Code = 303 }.Message.ToLower();
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Checks whether the email string is a valid email address.
		/// </summary>
		/// <returns><c>true</c>, if string is valid email address, <c>false</c> otherwise.</returns>
		/// <param name="email">Email.</param>
		private static bool IsValidEmail (string email)
		{
			if (email == null || email.Length == 0) return false;
			
			Regex regex = new Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$");
			Match match = regex.Match(email);
			if(! match.Success) return false;
			
			return true;
		}
	
		/// <summary>
		/// Callback when error response from the server.
		/// </summary>
		/// <param name="error">Error code.</param>
		private void LoginError(ErrorResult error)
		{
			SWLoginEvent eventObj = new SWLoginEvent();
			eventObj.Success = false;
			eventObj.ErrorCode = error.Code;
			AnalyticsManager.Instance.LogEvent(eventObj);
			
			Error = true;
			ErrorMessage = error.Message.ToLower();
			// Codes 301 and 306 flag the email field and 303 the password; any other code shows
			// only the message text.
			InvalidEmail = ((error.Code == 301) || (error.Code == 306));
			InvalidPassword = (error.Code == 303);
		}
	
		/// <summary>
		/// Callback when success response from the server we want to go to the next screen after redeem dialog or on to the game.
		/// </summary>
		/// <param name="user">User.</param>
		private void LoginSuccess (UserJson user)
		{
			SWLoginEvent eventObj = new SWLoginEvent();
			eventObj.Success = true;
			AnalyticsManager.Instance.LogEvent(eventObj);

			// With a redeemable code pending the user goes to redemption next; null closes the
			// dialogs and moves on to the game.
			if (root.Redeemable) {
				root.SelectedDialog = root.RedeemDialog;
			} else {
				root.SelectedDialog = null;
			}

		}
	
		/// <summary>
		/// Completes means the responder says we are done either with success or error.
		/// </summary>
		private void LoginComplete ()
		{
			Loading = false;
		}

		/// <summary>
		/// Updates terms of service visibility.
		/// </summary>
		private void UpdateTermsOfService()
		{
			// The terms link is shown only while idle with no error, so it never sits beside the
			// spinner or an error message.
			ShowTermsOfService = !Loading && !Error;
		}
	}
}
