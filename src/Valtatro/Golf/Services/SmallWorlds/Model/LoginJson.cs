using LitJson;

namespace Valtatro.Golf.Services.SmallWorlds.Model
{
	/// <summary>
	/// The credentials a login sends, and that are saved to log in again at the next start.
	/// </summary>
	public class LoginJson : JsonSerializable
	{
		public string Email;
		public string Password;
		public bool RememberMe;

		public string ToJson()
		{
			return JsonMapper.ToJson(this);
		}

		public void FromJson(string json)
		{
			LoginJson saved = JsonMapper.ToObject<LoginJson>(json);
			Email = saved.Email;
			Password = saved.Password;
			RememberMe = saved.RememberMe;
		}
	}
}
