namespace Valtatro.Golf.Services.SmallWorlds.Model
{
	/// <summary>
	/// The logged-in user as the account service describes it.
	/// </summary>
	public class UserJson
	{
		public string FirstName;
		public string LastName;
		public AvatarJson DefaultAvatar;
	}
}
