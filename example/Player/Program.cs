/*
 * Runs the game headless as a console session. Command-line pairs set the server, data path,
 * platform, screen and device, and Scenes registers the scenes the engine loads. A background
 * thread queues typed lines while the main loop steps a frame about every thirtieth of a second
 * and runs one queued command per frame. Commands reach the game mostly through the NData contexts
 * of the named views, found by object name. The session ends on "quit", on a command that returns
 * false, or once input closes and the queue is empty.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using EZData;
using UnityEngine;

/// <summary>
/// The example host: builds the scenes the engine would load, runs frames in real time and lets a
/// person act on the game with typed commands (see README).
/// </summary>
public static class Program
{
	/// <summary>
	/// 30 frames a second, about 0.0333 s; Frame sleeps off whatever part of this a frame has not
	/// used.
	/// </summary>
	private const float FrameTime = 1f / 30f;
	private static readonly string[] Views = { "Preloader", "Menu", "Account", "Hud", "Paused", "LevelComplete" };
	private static readonly Stopwatch clock = Stopwatch.StartNew();
	/// <summary>
	/// Clock time in seconds of the last engine step; it starts at 0, so the first Frame does not
	/// sleep.
	/// </summary>
	private static double lastFrame;

	public static int Main(string[] args)
	{
		// Arguments are read as flag/value pairs; an unpaired trailing flag and any unknown flag
		// are ignored.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			string value = args[i + 1];
			switch (args[i])
			{
				case "--server":
					// A trailing slash is ensured so that ServerUrl + "config" forms a path under
					// the server.
					Scenes.ServerUrl = value.EndsWith("/") ? value : value + "/";
					break;
				case "--data":
					Application.persistentDataPath = value;
					break;
				case "--platform":
					// Parsed with case ignored, so "android" names the same member as "Android".
					Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value, true);
					break;
				case "--screen":
					// "800x480" sets width 800 and height 480.
					string[] size = value.Split('x');
					Screen.width = int.Parse(size[0]);
					Screen.height = int.Parse(size[1]);
					break;
				case "--device":
					SystemInfo.deviceModel = value;
					break;
			}
		}

		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		bool inputEnded = false;
		// ReadLine blocks, so reading runs apart from the frame loop, and frames keep stepping
		// while nobody types.
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				lines.Enqueue(line);
			}
			// Set only after the last line is queued, so the loop still drains every line before
			// it stops.
			inputEnded = true;
		});
		// A background thread cannot keep the process alive while it is blocked on input.
		reader.IsBackground = true;
		reader.Start();

		Scenes.Register();
		Engine.LoadScene("Preloader");
		double waitUntil = 0;
		while (!Application.Quitting)
		{
			Frame();
			string command;
			// During a wait, frames keep running but queued commands stay queued.
			if (clock.Elapsed.TotalSeconds < waitUntil)
			{
				continue;
			}
			if (lines.TryDequeue(out command))
			{
				command = command.Trim();
				// Blank lines and lines starting with "#" are skipped without being echoed or
				// starting a wait.
				if (command.Length == 0 || command.StartsWith("#"))
				{
					continue;
				}
				Console.WriteLine("> " + command);
				double wait;
				if (!Execute(command, out wait))
				{
					break;
				}
				// "wait 2" sets waitUntil two seconds ahead, so the next command runs no sooner
				// than then.
				waitUntil = clock.Elapsed.TotalSeconds + wait;
			}
			else if (inputEnded)
			{
				// Reached only when the queue is empty and input has closed.
				break;
			}
		}
		// Runs the engine's quit handling when the loop ended without the game already quitting.
		if (!Application.Quitting)
		{
			Engine.ApplicationQuit();
		}
		return 0;
	}

	/// <summary>One frame, after sleeping what is left of the frame time.</summary>
	private static void Frame()
	{
		double now = clock.Elapsed.TotalSeconds;
		// For example, last frame at 1.000 s and now 1.010 s gives a sleep of about 0.0233 s.
		double sleep = lastFrame + FrameTime - now;
		if (sleep > 0)
		{
			Thread.Sleep(TimeSpan.FromSeconds(sleep));
			now = clock.Elapsed.TotalSeconds;
		}
		// The step is capped at 0.1 s, so a frame delayed by a slow command or a long sleep
		// advances the game 0.1 s, not the whole gap.
		float deltaTime = (float)Math.Min(0.1, now - lastFrame);
		lastFrame = now;
		Engine.Step(deltaTime);
	}

	/// <summary>Runs one command; false ends the session.</summary>
	private static bool Execute(string command, out double wait)
	{
		wait = 0;
		string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Everything after the first space, trimmed, so multi-word values survive intact.
		string rest = words.Length > 1 ? command.Substring(command.IndexOf(' ') + 1).Trim() : string.Empty;
		try
		{
			switch (words[0])
			{
				case "click":
					Click(rest);
					break;
				case "set":
					// "set Menu.Name Ann Lee" gives the path "Menu.Name" and the value "Ann Lee".
					// A missing path throws and is reported by the catch below.
					Set(words[1], rest.Substring(words[1].Length).Trim());
					break;
				case "show":
					if (rest.Length == 0)
					{
						ShowScreen();
					}
					else
					{
						Console.WriteLine(rest + " = " + Describe(Find(rest, (context, path) => context.GetValue(path))));
					}
					break;
				case "wait":
					// Invariant culture, so "0.5" parses the same under any locale.
					wait = double.Parse(rest, CultureInfo.InvariantCulture);
					break;
				case "drag":
					// Drag reads four numbers: x1 y1 x2 y2.
					Drag(words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray());
					break;
				case "key":
					Input.PressKey(rest);
					break;
				case "touch":
					Touch(rest);
					break;
				case "alert":
					// "cancel" answers the pending alert with null; any other text is passed as
					// the answer.
					EtceteraAndroid.Answer(rest == "cancel" ? null : rest);
					break;
				case "background":
					Engine.ApplicationPause(true);
					break;
				case "foreground":
					Engine.ApplicationPause(false);
					break;
				case "rotate":
					// Flips orientation against the current shape: a taller-than-wide screen goes
					// landscape, otherwise portrait.
					Input.deviceOrientation = Screen.height > Screen.width ? DeviceOrientation.LandscapeLeft : DeviceOrientation.Portrait;
					break;
				case "quit":
					Application.Quit();
					return false;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e.Message);
		}
		return true;
	}

	/// <summary>A path's first word names the view; the rest is the NData path in its context.</summary>
	private static object Find(string path, Func<Context, string, object> lookup)
	{
		// "Hud.Score" looks up the "Hud" view and the path "Score" within its context. "Hud" alone
		// returns the context itself.
		int dot = path.IndexOf('.');
		Context context = ViewContext(dot < 0 ? path : path.Substring(0, dot));
		if (context == null)
		{
			throw new Exception("no view " + path);
		}
		return dot < 0 ? context : lookup(context, path.Substring(dot + 1));
	}

	private static Context ViewContext(string view)
	{
		GameObject go = GameObject.Find(view);
		// Only objects that carry a root context count as views.
		NguiRootContext root = go != null ? go.GetComponent<NguiRootContext>() : null;
		return root != null ? root.Context : null;
	}

	private static void Click(string path)
	{
		Delegate command = (Delegate)Find(path, (context, rest) => context.FindCommand(rest));
		if (command == null)
		{
			throw new Exception("no command " + path);
		}
		// Invokes the command with no arguments.
		command.DynamicInvoke();
	}

	private static void Set(string path, string value)
	{
		Property property = (Property)Find(path, (context, rest) => context.FindProperty(rest, null));
		if (property == null)
		{
			throw new Exception("no value " + path);
		}
		property.SetBaseValue(value);
	}

	/// <summary>Press at the first point, move to the second on the next frame, release on the one after.</summary>
	private static void Drag(float[] p)
	{
		// Frame is stepped between calls, so the press, the move and the release are each seen on
		// a separate frame.
		Input.SetMouse(new Vector3(p[0], p[1], 0), true, false);
		Frame();
		Input.SetMouse(new Vector3(p[2], p[3], 0), false, false);
		Frame();
		Input.SetMouse(new Vector3(p[2], p[3], 0), false, true);
	}

	private static void Touch(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null)
		{
			throw new Exception("no object " + name);
		}
		// The player is found by its "Player" tag, which Scenes gives the ball.
		Engine.Touch(GameObject.FindWithTag("Player"), target);
	}

	/// <summary>The values of every view that is showing, and in a level the ball and the clock.</summary>
	private static void ShowScreen()
	{
		// Shared across all views, so a context reached from more than one view is printed once.
		HashSet<object> seen = new HashSet<object>();
		foreach (string view in Views)
		{
			Context context = ViewContext(view);
			if (context != null && Showing(context))
			{
				Dump(context, view, seen, 0);
			}
		}
		// The ball and clock lines print only in a level, where both objects exist.
		PlayerController player = (PlayerController)UnityEngine.Object.FindObjectOfType(typeof(PlayerController));
		GameManager game = (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager));
		if (player != null && game != null)
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(player.transform.position);
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Ball: screen ({0:0}, {1:0}), speed {2:0.00}, {3}", screen.x, screen.y,
				player.rigidbody.velocity.magnitude, game.Game.InPlay ? "in play" : game.Game.Complete ? "complete" : game.Game.Failed ? "failed" : game.Game.Started ? "paused" : "ready"));
			// The cast truncates, so 12.9 s left prints as 12.
			Console.WriteLine("Clock: " + (int)game.Game.TMinus.TotalSeconds + " s left");
		}
	}

	/// <summary>A context shows unless its Visible (or, for the pause view, Paused) value is false.</summary>
	private static bool Showing(Context context)
	{
		object visible = context.GetValue("Visible") ?? context.GetValue("Paused");
		// A missing or non-bool value counts as showing.
		return !(visible is bool) || (bool)visible;
	}

	private static void Dump(Context context, string prefix, HashSet<object> seen, int depth)
	{
		seen.Add(context);
		foreach (PropertyInfo info in context.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
		{
			// Skips the backing Property objects, indexers and Root, which would print noise or
			// walk back up the tree.
			if (info.Name.EndsWith("Property") || info.GetIndexParameters().Length > 0 || info.Name == "Root")
			{
				continue;
			}
			object value = info.GetValue(context, null);
			Context child = value as Context;
			if (child != null)
			{
				// Child contexts nest at most two levels below the view and are skipped if hidden
				// or already printed.
				if (depth < 2 && !seen.Contains(child) && Showing(child))
				{
					Dump(child, prefix + "." + info.Name, seen, depth + 1);
				}
			}
			else if (value is Collection || context.GetType().GetProperty(info.Name + "Property") != null)
			{
				Console.WriteLine(prefix + "." + info.Name + " = " + Describe(value));
			}
		}
	}

	private static string Describe(object value)
	{
		Collection collection = value as Collection;
		if (collection != null)
		{
			List<string> items = new List<string>();
			for (int i = 0; i < collection.ItemsCount; i++)
			{
				Context item = collection.GetBaseItem(i);
				// Each item is labelled by its Name, else its Id, else its State, and the selected
				// index gets a star, as in "[0:First*, 1:Second]".
				object name = item.GetValue("Name") ?? item.GetValue("Id") ?? item.GetValue("State");
				items.Add(i + ":" + name + (i == collection.SelectedIndex ? "*" : string.Empty));
			}
			return "[" + string.Join(", ", items) + "]";
		}
		if (value is Delegate)
		{
			return "command";
		}
		// Formatted with the invariant culture, so numbers print the same under any locale.
		return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
