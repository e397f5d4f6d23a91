using System;
using System.Text.RegularExpressions;
using EZData;
using Valtatro.Golf.Services.SmallWorlds.Model;

namespace Valtatro.Golf.GUI.SmallWorlds
{
	/// <summary>
	/// Forgot Password Dialog
	/// </summary>
	public class ForgotPasswordDialog : Dialog
	{
		private Root root;
	
		/// <summary>
		/// Forgot Password Dialog constructor
		/// </summary>
		/// <param name="root">The root GUI controller</param>
		public ForgotPasswordDialog (Root root)
		{
			this.root = root;
		}
	
		/// <summary>
		/// Email data property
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
		/// Loading data property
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
		/// Error data property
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
		/// Error message data property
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
		/// Invalid email data property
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
		/// Success data property
		/// </summary>
		private readonly EZData.Property<bool> _privateSuccessProperty = new EZData.Property<bool>();

		public EZData.Property<bool> SuccessProperty
		{
			get { return _privateSuccessProperty; }
		}

		public bool Success
		{
			get { return SuccessProperty.GetValue(); }
			set { SuccessProperty.SetValue(value); }
		}
	
		/// <summary>
		/// GUI action is a dialog backward button click for the forgot password dialog
		/// Sets the selected dialog back to the login dialog.
		/// </summary>
		public override void Back ()
		{
			root.SelectedDialog = root.LoginDialog;
		}
	
		/// <summary>
		/// GUI action is when the user clicks Done button in forgot password dialog
		/// </summary>
		public void Done ()
		{
			// After a successful reset the same button becomes a way back to login instead of
			// sending another request.
			if (Success)
			{	
				root.SelectedDialog = root.LoginDialog;
			}
			else
			{
				Submit();
			}
		}
	
		/// <summary>
		/// Send request for password reset.
		/// </summary>
		public void Submit ()
		{
			// Loading is raised before validation so the busy state covers the request, and every
			// failed check must lower it again since no responder will.
			Loading = true;
			// Clearing the previous error flags first means a retry never shows stale field
			// highlights next to a new result.
			Error = false;
			ErrorMessage = string.Empty;
			InvalidEmail = false;

			if (!Validate())
			{
				Loading = false;
				return;
			}
		
			// Handlers are attached after the request is issued, so they rely on the responder
			// firing its events later rather than during this call.
			Responder<ServiceResult> responder = root.Model.ForgotPassword(Email);
			responder.Error += SubmitError;
			responder.Success += SubmitSuccess;
			// Complete runs on both success and error, so Loading is cleared in one place.
			responder.Complete += SubmitComplete;
		}

		private bool Validate()
		{
			if (!IsValidEmail(this.Email))
			{
				Error = true;
				InvalidEmail = true;
				// Uses the message for code 301 so a local rejection reads the same as the
				// service's own invalid-email error.
				ErrorMessage = new ErrorResult { Code = 301 }.Message.ToLower();
				return false;
			}

			return true;
		}

		private static bool IsValidEmail (string email)
		{
			if (email == null || email.Length == 0) return false;

			Regex regex = new Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$");
			Match match = regex.Match(email);
			if (!match.Success) return false;
            
			return true;
		}
	
		/// <summary>
		/// Callback when error response from the server. If error is 301, 306 or 400 then email in the form is invalid.
		/// </summary>
		/// <param name="error">Error .</param>
		private void SubmitError (ErrorResult error)
		{
			SWForgotPasswordEvent eventObj = new SWForgotPasswordEvent();
			eventObj.Success = false;
			eventObj.ErrorCode = error.Code;
			AnalyticsManager.Instance.LogEvent(eventObj);
			
			Error = true;
			ErrorMessage = error.Message.ToLower();
			// Codes 301, 306 and 400 all mark the email field; any other code shows only the
			// message.
			InvalidEmail = ((error.Code == 301) || 
			                	(error.Code == 306) ||
			                	(error.Code == 400));
		}
	
		/// <summary>
		/// Success response from the server. We want to go back to the login screen.
		/// </summary>
		/// <param name="result">Result.</param>
		private void SubmitSuccess (ServiceResult result)
		{
			SWForgotPasswordEvent eventObj = new SWForgotPasswordEvent();
			eventObj.Success = true;
			AnalyticsManager.Instance.LogEvent(eventObj);
			
			// Success switches Done to return to login; it is never reset here, so the dialog
			// keeps that state.
			Success = true;
		}
	
		/// <summary>
		/// Query complete either error or success.
		/// </summary>
		private void SubmitComplete ()
		{
			Loading = false;
		}
	}
}
