/*
 * Fields-only avatar record nested in UserJson: names, name instance, thumbnail URL.
 */
namespace Valtatro.Golf.Services.SmallWorlds.Model
{
	public class AvatarJson
	{
		public string FirstName;
		public string LastName;
		public int NameInstance;
		public string FullName;
		public string ThumbUrl;
	}
}
