/*
 * Sends login, logout, password-reset and redeem requests as form posts to the account service,
 * and also downloads textures. Each call returns a Responder at once and answers it later from a
 * coroutine. Request loads the service config before the first post, then parses the JSON reply.
 * An unreadable reply, or one with an Error object, goes to Error. Any other reply goes to Success
 * through the action's own mapping. Login starts the shared session, logout ends it, and session
 * requests send its token.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using Valtatro.Golf.Services.SmallWorlds.Model;

/// <summary>
/// Requests to the account service, whose address comes from the config's smallworlds section.
/// Answers come through responders; an error answer carries the service's code. One instance is
/// kept across scene loads.
/// </summary>
public class SmallWorldsManager : Singleton<SmallWorldsManager>
{
	/// <summary>
	/// Used when the saved settings name no site.
	/// </summary>
	public const string DefaultSite = "smallworlds";

	/// <summary>
	/// The service's code when it no longer knows the session token.
	/// </summary>
	public const int SessionExpiredCode = 401;

	private SmallWorldsConfig config = new SmallWorldsConfig();

	public string Site
	{
		get
		{
			string site = Singleton<SettingsManager>.Instance.Settings.Site;
			return string.IsNullOrEmpty(site) ? DefaultSite : site;
		}
	}

	void Awake()
	{
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	public Responder<UserJson> Login(LoginJson credentials)
	{
		WWWForm form = new WWWForm();
		// Missing fields are sent as empty strings rather than left out.
		form.AddField("email", credentials.Email ?? string.Empty);
		form.AddField("password", credentials.Password ?? string.Empty);
		form.AddField("remember", credentials.RememberMe ? "1" : "0");
		Responder<UserJson> responder = new Responder<UserJson>();
		StartCoroutine(Request("login", form, responder, data =>
		{
			UserJson user = JsonMapper.ToObject<UserJson>(data["User"].ToJson());
			// The session begins before the responder's Success handlers run, so they already see
			// the token.
			Singleton<SmallWorldsSession>.Instance.Begin((string)data["Token"], user);
			return user;
		}));
		return responder;
	}

	public Responder<ServiceResult> Logout()
	{
		Responder<ServiceResult> responder = new Responder<ServiceResult>();
		StartCoroutine(Request("logout", SessionForm(), responder, data =>
		{
			// The session ends only once the service confirms. After an error it is left as it
			// was, unless the code is 401.
			Singleton<SmallWorldsSession>.Instance.End();
			return new ServiceResult();
		}));
		return responder;
	}

	public Responder<ServiceResult> ForgotPassword(string email)
	{
		WWWForm form = new WWWForm();
		form.AddField("email", email ?? string.Empty);
		Responder<ServiceResult> responder = new Responder<ServiceResult>();
		StartCoroutine(Request("forgotpassword", form, responder, data => new ServiceResult()));
		return responder;
	}

	/// <summary>
	/// Redeems the badge with the given id for the logged-in account.
	/// </summary>
	public Responder<ServiceResult> Redeem(string token)
	{
		WWWForm form = SessionForm();
		form.AddField("badge", token);
		Responder<ServiceResult> responder = new Responder<ServiceResult>();
		StartCoroutine(Request("redeem", form, responder, data => new ServiceResult()));
		return responder;
	}

	public Responder<Texture2D> LoadTexture(string url, int width, int height)
	{
		Responder<Texture2D> responder = new Responder<Texture2D>();
		StartCoroutine(LoadTextureCoroutine(url, width, height, responder));
		return responder;
	}

	private IEnumerator LoadTextureCoroutine(string url, int width, int height, Responder<Texture2D> responder)
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null)
		{
			responder.DispatchError(new ErrorResult { Message = www.error });
			yield break;
		}
		Texture2D texture = new Texture2D(width, height);
		// LoadImage resizes the texture to the image it reads, so width and height are only
		// initial sizes.
		texture.LoadImage(www.bytes);
		responder.DispatchSuccess(texture);
	}

	private WWWForm SessionForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("token", Singleton<SmallWorldsSession>.Instance.Token ?? string.Empty);
		return form;
	}

	/// <summary>
	/// Loads the config first when it is not loaded yet, then posts the form to the service.
	/// </summary>
	private IEnumerator Request<T>(string action, WWWForm form, Responder<T> responder, Func<JsonData, T> success)
	{
		if (!config.Loaded)
		{
			// Complete follows both Success and Error, so this wait ends either way.
			bool done = false;
			ConfigResponder configResponder = Singleton<ConfigManager>.Instance.Load(false);
			configResponder.Success += c => c.Load("smallworlds", config);
			configResponder.Complete += () => done = true;
			while (!done)
			{
				yield return null;
			}
		}
		// A bare host such as host/path/ gets the http scheme and loses its trailing slash before
		// "/login" is appended.
		string url = config.Url.Contains("://") ? config.Url : "http://" + config.Url;
		WWW www = new WWW(url.TrimEnd('/') + "/" + action, form);
		yield return www;
		JsonData data = null;
		try
		{
			// A reply that is not JSON leaves data null and falls through to the error below.
			data = JsonMapper.ToObject(www.text);
		}
		catch (Exception)
		{
		}
		if (data == null || !data.IsObject)
		{
			// This error carries only the transport message, which can be null if a reply arrived
			// but was not a JSON object.
			responder.DispatchError(new ErrorResult { Message = www.error });
			yield break;
		}
		if (data.ContainsKey("Error"))
		{
			ErrorResult error = new ErrorResult { Code = (int)data["Error"]["Code"] };
			// A 401 expires the local session before any handler hears of the error.
			if (error.Code == SessionExpiredCode)
			{
				Singleton<SmallWorldsSession>.Instance.Expire();
			}
			responder.DispatchError(error);
			yield break;
		}
		responder.DispatchSuccess(success(data));
	}
}
