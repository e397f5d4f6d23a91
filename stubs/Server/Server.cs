// Stand-in for the game's backend: serves the remote config document and the account service's
// API on 127.0.0.1, from the config.json and accounts.json files beside it. Sessions and
// redeemed badges live while the server runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class BackendServer
{
	private static readonly byte[] BlankPng = Convert.FromBase64String(
		"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

	private readonly HttpListener listener = new HttpListener();
	private readonly string folder;
	private readonly TimeSpan sessionLifetime;
	private readonly Dictionary<string, KeyValuePair<string, DateTime>> sessions = new Dictionary<string, KeyValuePair<string, DateTime>>();
	private readonly HashSet<string> redeemed = new HashSet<string>();

	public BackendServer(int port, string folder, TimeSpan sessionLifetime)
	{
		Url = "http://127.0.0.1:" + port;
		this.folder = folder;
		this.sessionLifetime = sessionLifetime;
		listener.Prefixes.Add(Url + "/");
	}

	public string Url { get; private set; }

	public void Start()
	{
		listener.Start();
		new Thread(() =>
		{
			while (listener.IsListening)
			{
				try
				{
					Answer(listener.GetContext());
				}
				catch (Exception)
				{
				}
			}
		}) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	/// <summary>Ends every session, as a restart of the service would.</summary>
	public void ExpireSessions()
	{
		lock (sessions)
		{
			sessions.Clear();
		}
	}

	private void Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath.TrimEnd('/');
		Dictionary<string, string> form = ReadForm(context.Request);
		Console.WriteLine("[server] " + context.Request.HttpMethod + " " + path);
		if (path == "/config")
		{
			Send(context, 200, File.ReadAllText(Path.Combine(folder, "config.json")).Replace("$SERVER", Url), "application/json");
		}
		else if (path.StartsWith("/api/avatar/"))
		{
			context.Response.ContentType = "image/png";
			context.Response.OutputStream.Write(BlankPng, 0, BlankPng.Length);
			context.Response.Close();
		}
		else if (path.StartsWith("/api/"))
		{
			Send(context, 200, Api(path.Substring(5), form).ToJsonString(), "application/json");
		}
		else
		{
			Send(context, 404, "not found", "text/plain");
		}
	}

	/// <summary>An account call: its answer, or an Error with the code the game's dialogs handle.</summary>
	private JsonObject Api(string action, Dictionary<string, string> form)
	{
		JsonObject account = Account(Field(form, "email"));
		switch (action)
		{
			case "login":
				if (account == null)
				{
					return Error(306);
				}
				if ((string)account["Password"] != Field(form, "password"))
				{
					return Error(303);
				}
				string token = Guid.NewGuid().ToString("N");
				lock (sessions)
				{
					sessions[token] = new KeyValuePair<string, DateTime>((string)account["Email"], DateTime.UtcNow + sessionLifetime);
				}
				return new JsonObject { ["Token"] = token, ["User"] = User(account) };
			case "forgotpassword":
				return account == null ? Error(306) : new JsonObject();
			case "logout":
				lock (sessions)
				{
					sessions.Remove(Field(form, "token"));
				}
				return new JsonObject();
			case "redeem":
				string email = SessionEmail(Field(form, "token"));
				if (email == null)
				{
					return Error(401);
				}
				lock (redeemed)
				{
					return redeemed.Add(email + "/" + Field(form, "badge")) ? new JsonObject() : Error(5);
				}
			default:
				return Error(400);
		}
	}

	private string SessionEmail(string token)
	{
		lock (sessions)
		{
			KeyValuePair<string, DateTime> session;
			if (!sessions.TryGetValue(token, out session) || session.Value < DateTime.UtcNow)
			{
				sessions.Remove(token);
				return null;
			}
			return session.Key;
		}
	}

	private JsonObject Account(string email)
	{
		JsonArray accounts = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "accounts.json"))).AsArray();
		return accounts.Select(a => a.AsObject()).FirstOrDefault(a => string.Equals((string)a["Email"], email, StringComparison.OrdinalIgnoreCase));
	}

	private JsonObject User(JsonObject account)
	{
		string[] avatarName = ((string)account["AvatarName"]).Split(' ');
		return new JsonObject
		{
			["FirstName"] = (string)account["FirstName"],
			["LastName"] = (string)account["LastName"],
			["DefaultAvatar"] = new JsonObject
			{
				["FirstName"] = avatarName[0],
				["LastName"] = avatarName.Length > 1 ? avatarName[1] : string.Empty,
				["NameInstance"] = (int)account["NameInstance"],
				["FullName"] = (string)account["AvatarName"],
				["ThumbUrl"] = Url + "/api/avatar/" + Uri.EscapeDataString((string)account["Email"]) + ".png"
			}
		};
	}

	private static JsonObject Error(int code)
	{
		return new JsonObject { ["Error"] = new JsonObject { ["Code"] = code } };
	}

	private static string Field(Dictionary<string, string> form, string name)
	{
		string value;
		return form.TryGetValue(name, out value) ? value : string.Empty;
	}

	private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		return body.Split('&', StringSplitOptions.RemoveEmptyEntries)
			.Select(pair => pair.Split('=', 2))
			.ToDictionary(pair => WebUtility.UrlDecode(pair[0]), pair => pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : string.Empty);
	}

	private static void Send(HttpListenerContext context, int status, string text, string contentType)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		context.Response.StatusCode = status;
		context.Response.ContentType = contentType;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	/// <summary>Settings: --port (8080), --data (the folder of this program), --session-minutes (30).</summary>
	public static void Main(string[] args)
	{
		int port = 8080;
		string folder = AppContext.BaseDirectory;
		double minutes = 30;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--port":
					port = int.Parse(args[i + 1]);
					break;
				case "--data":
					folder = args[i + 1];
					break;
				case "--session-minutes":
					minutes = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
					break;
			}
		}
		BackendServer server = new BackendServer(port, folder, TimeSpan.FromMinutes(minutes));
		server.Start();
		Console.WriteLine("[server] listening on " + server.Url);
		Thread.Sleep(Timeout.Infinite);
	}
}
