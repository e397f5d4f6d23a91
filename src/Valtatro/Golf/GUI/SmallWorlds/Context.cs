/*
 * Data contexts for the account area: the account button, the account dialog and the avatar
 * display. The button and dialog share the Root they were created with and switch dialogs by
 * setting its SelectedDialog, where null means no dialog is open. Logout calls the model and
 * reports loading, success and errors through bindable properties. The avatar context holds only
 * name and thumbnail state for the view.
 */
using System;
using UnityEngine;
using EZData;

namespace Valtatro.Golf.GUI.SmallWorlds
{
	public class AccountButtonContext : Context
	{
		private Root root;
		
		public AccountButtonContext(Root root)
		{
			this.root = root;
		}
		
		#region EZData		
		private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
		public Property<bool> VisibleProperty
		{
			get { return _privateVisibleProperty; }
		}
		public bool Visible
		{
			get { return VisibleProperty.GetValue(); }
			set { VisibleProperty.SetValue(value); }
		}		
		#endregion
		
		/// <summary>
		/// Clicks are ignored while the menu view model reports an active transition; a missing
		/// menu view model does not block the click.
		/// </summary>
		public void Click()
		{
			MenuViewModel menu = Valtatro.Golf.GUI.Menu.MenuModel.Instance.ViewModel;
			
	        if (menu != null && menu.context.TransitionActive)
	        {
	            return;
	        }
			
			// Opens the redeem dialog when nothing is open; if any dialog is open, including a
			// different one, the click closes it instead.
			if (root.SelectedDialog == null)
			{
				root.SelectedDialog = root.RedeemDialog;
			}
			else
			{
	        	root.SelectedDialog = null;
			}
		}
		
		/// <summary>
		/// Unlike Click, this always shows the redeem dialog and replaces whatever dialog is open.
		/// </summary>
		public void Redeem()
		{
			root.SelectedDialog = root.RedeemDialog;
		}
	}
	
	/// <summary>
	/// Account dialog that closes itself, both on back and after a successful logout, by clearing
	/// the root's selected dialog.
	/// </summary>
	public class AccountDialog : Dialog
	{
		private Root root;
		
		public AccountDialog(Root root)
		{
			this.root = root;
		}
		
		#region EZData
		private readonly Property<bool> _privateLoadingProperty = new Property<bool>();
		public Property<bool> LoadingProperty
		{
			get { return _privateLoadingProperty; }
		}
		public bool Loading
		{
			get { return LoadingProperty.GetValue(); }
			set { LoadingProperty.SetValue(value); }
		}
		private readonly Property<bool> _privateErrorProperty = new Property<bool>();
		public Property<bool> ErrorProperty
		{
			get { return _privateErrorProperty; }
		}
		public bool Error
		{
			get { return ErrorProperty.GetValue(); }
			set { ErrorProperty.SetValue(value); }
		}
		private readonly Property<string> _privateErrorMessageProperty = new Property<string>();
		public Property<string> ErrorMessageProperty
		{
			get { return _privateErrorMessageProperty; }
		}
		public string ErrorMessage
		{
			get { return ErrorMessageProperty.GetValue(); }
			set { ErrorMessageProperty.SetValue(value); }
		}
		#endregion
		
		
		
		public override void Back()
		{
			root.SelectedDialog = null;
		}

		/// <summary>
		/// Clears any earlier error and shows loading before the request; Complete later clears
		/// Loading, while LogoutSuccess closes the dialog and LogoutError shows the lowercased
		/// message.
		/// </summary>
		public void Logout()
		{
			this.Loading = true;
			this.Error = false;
			this.ErrorMessage = string.Empty;
			Responder<ServiceResult> r = root.Model.Logout();
			r.Success += LogoutSuccess;
			r.Error += LogoutError;
			r.Complete += Complete;
		}
		
		public void Rewards()
		{
			root.SelectedDialog = root.RedeemDialog;
		}
		
		private void Complete()
		{
			this.Loading = false;
		}
		
		private void LogoutSuccess(ServiceResult r)
		{
			root.SelectedDialog = null;
		}
		
		private void LogoutError(ErrorResult error)
		{
			Error = true;
			ErrorMessage = error.Message.ToLower();
		}
	}
	
	/// <summary>
	/// Holds the avatar's name parts, instance number, full name and thumbnail-ready flag for
	/// binding; FullName is set on its own, and nothing here derives it from FirstName and
	/// LastName.
	/// </summary>
	public class AvatarContext : Context
	{
		#region EZData		
		private readonly Property<string> _privateFirstNameProperty = new Property<string>();
		public Property<string> FirstNameProperty
		{
			get { return _privateFirstNameProperty; }
		}
		public string FirstName
		{
			get { return FirstNameProperty.GetValue(); }
			set { FirstNameProperty.SetValue(value); }
		}
		private readonly Property<string> _privateLastNameProperty = new Property<string>();
		public Property<string> LastNameProperty
		{
			get { return _privateLastNameProperty; }
		}
		public string LastName
		{
			get { return LastNameProperty.GetValue(); }
			set { LastNameProperty.SetValue(value); }
		}
		private readonly Property<int> _privateNameInstanceProperty = new Property<int>();
		public Property<int> NameInstanceProperty
		{
			get { return _privateNameInstanceProperty; }
		}
		public int NameInstance
		{
			get { return NameInstanceProperty.GetValue(); }
			set { NameInstanceProperty.SetValue(value); }
		}
		private readonly Property<string> _privateFullNameProperty = new Property<string>();
		public Property<string> FullNameProperty
		{
			get { return _privateFullNameProperty; }
		}
		public string FullName
		{
			get { return FullNameProperty.GetValue(); }
			set { FullNameProperty.SetValue(value); }
		}
		private readonly Property<bool> _privateThumbReadyProperty = new Property<bool>();
		public Property<bool> ThumbReadyProperty
		{
			get { return _privateThumbReadyProperty; }
		}
		public bool ThumbReady
		{
			get { return ThumbReadyProperty.GetValue(); }
			set { ThumbReadyProperty.SetValue(value); }
		}
		#endregion
	}
}
