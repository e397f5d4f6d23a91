using EZData;

namespace Valtatro.Golf.GUI.SmallWorlds
{
	/// <summary>
	/// NData context of the account view: the account button, one dialog shown at a time and the
	/// logged-in user.
	/// </summary>
	public class Root : Context
	{
		public ISmallWorldsModel Model;

		private Dialog _selectedDialog;

		public Root(ISmallWorldsModel model)
		{
			Model = model;
			AccountButton = new AccountButtonContext(this);
			AccountDialog = new AccountDialog(this);
			LoginDialog = new LoginDialog(this);
			ForgotPasswordDialog = new ForgotPasswordDialog(this);
			RedeemDialog = new RedeemDialog(this);
			User = new UserContext();
		}

		public AccountButtonContext AccountButton { get; private set; }

		public AccountDialog AccountDialog { get; private set; }

		public LoginDialog LoginDialog { get; private set; }

		public ForgotPasswordDialog ForgotPasswordDialog { get; private set; }

		public RedeemDialog RedeemDialog { get; private set; }

		public UserContext User { get; private set; }

		/// <summary>
		/// Hides the dialog shown before and shows this one; null closes them all.
		/// </summary>
		public Dialog SelectedDialog
		{
			get
			{
				return _selectedDialog;
			}
			set
			{
				if (_selectedDialog != null)
				{
					_selectedDialog.Visible = false;
				}
				_selectedDialog = value;
				if (_selectedDialog != null)
				{
					_selectedDialog.Visible = true;
				}
				Model.ShowDialog = _selectedDialog != null;
			}
		}

		private readonly Property<bool> _privateRedeemableProperty = new Property<bool>();
		public Property<bool> RedeemableProperty { get { return _privateRedeemableProperty; } }
		public bool Redeemable { get { return RedeemableProperty.GetValue(); } set { RedeemableProperty.SetValue(value); } }

		private readonly Property<int> _privateAlertCountProperty = new Property<int>();
		public Property<int> AlertCountProperty { get { return _privateAlertCountProperty; } }
		public int AlertCount { get { return AlertCountProperty.GetValue(); } set { AlertCountProperty.SetValue(value); } }

		/// <summary>
		/// Opens the account dialog for a logged-in user, and the login dialog otherwise.
		/// </summary>
		public void Account()
		{
			if (User.LoggedIn)
			{
				SelectedDialog = AccountDialog;
			}
			else
			{
				SelectedDialog = LoginDialog;
			}
		}
	}
}
