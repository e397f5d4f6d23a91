/*
 * Holds the logged-in user's sign-in flag, names and default avatar for the account view. Each
 * value sits in a readonly Property field; the plain property reads and writes through it, and its
 * XProperty getter returns that same object, so a holder sees later writes.
 */
using EZData;

namespace Valtatro.Golf.GUI.SmallWorlds
{
	/// <summary>
	/// The logged-in user as the account view shows it.
	/// </summary>
	public class UserContext : Context
	{
		public UserContext()
		{
			DefaultAvatar = new AvatarContext();
		}

		/// <summary>
		/// Set only in the constructor, so it is never null or replaced.
		/// </summary>
		public AvatarContext DefaultAvatar { get; private set; }

		private readonly Property<bool> _privateLoggedInProperty = new Property<bool>();
		public Property<bool> LoggedInProperty { get { return _privateLoggedInProperty; } }
		public bool LoggedIn { get { return LoggedInProperty.GetValue(); } set { LoggedInProperty.SetValue(value); } }

		private readonly Property<string> _privateFirstNameProperty = new Property<string>();
		public Property<string> FirstNameProperty { get { return _privateFirstNameProperty; } }
		public string FirstName { get { return FirstNameProperty.GetValue(); } set { FirstNameProperty.SetValue(value); } }

		private readonly Property<string> _privateLastNameProperty = new Property<string>();
		public Property<string> LastNameProperty { get { return _privateLastNameProperty; } }
		public string LastName { get { return LastNameProperty.GetValue(); } set { LastNameProperty.SetValue(value); } }

		/// <summary>
		/// FullName is stored on its own; setting FirstName or LastName leaves it unchanged.
		/// </summary>
		private readonly Property<string> _privateFullNameProperty = new Property<string>();
		public Property<string> FullNameProperty { get { return _privateFullNameProperty; } }
		public string FullName { get { return FullNameProperty.GetValue(); } set { FullNameProperty.SetValue(value); } }
	}
}
