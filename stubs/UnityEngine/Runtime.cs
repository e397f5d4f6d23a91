// Stand-in for the engine's runtime services: Time, Random, Application, Screen, Input, Debug,
// PlayerPrefs (saved to a file in the data folder), SystemInfo, QualitySettings and Resources.
// Values a device would report are settings that the host or a test sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1;

		internal static void Reset()
		{
			time = 0;
			deltaTime = 0;
			unscaledDeltaTime = 0;
			realtimeSinceStartup = 0;
			frameCount = 0;
			timeScale = 1;
		}
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		public static int seed
		{
			set { random = new System.Random(value); }
		}

		public static float value
		{
			get { return (float)random.NextDouble(); }
		}

		/// <summary>Min inclusive, max exclusive.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : random.Next(min, max);
		}

		/// <summary>Min and max inclusive.</summary>
		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (v.sqrMagnitude > 1 || v.sqrMagnitude < 1e-6f);
				return v.normalized;
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Pow(random.NextDouble(), 1.0 / 3.0); }
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Spanish = 34,
		Unknown = 42
	}

	public static class Application
	{
		/// <summary>A setting: the platform the game believes it runs on.</summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Always true in this stub; Unity reports false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool Quitting { get; private set; }

		/// <summary>A setting: the folder that PlayerPrefs and screenshots are written to.</summary>
		public static string persistentDataPath
		{
			get { return PlayerPrefs.Folder; }
			set { PlayerPrefs.Folder = value; }
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name, false);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Engine.RequestLoad(name, true);
		}

		public static void OpenURL(string url)
		{
			// Only writes the address to the console, whereas Unity hands it to the system to
			// open, such as in a browser.
			Console.WriteLine("[open url] " + url);
		}

		public static void Quit()
		{
			Quitting = true;
			Engine.ApplicationQuit();
		}

		/// <summary>Writes a blank placeholder PNG to the path, relative to the working folder.</summary>
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, Texture2D.BlankPng);
			Debug.Log("Screenshot written to " + Path.GetFullPath(filename));
		}
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public enum DeviceOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		FaceUp,
		FaceDown
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		private static ScreenOrientation _orientation = ScreenOrientation.LandscapeLeft;

		/// <summary>Fixing a portrait orientation on a landscape screen swaps its sides, and back.</summary>
		public static ScreenOrientation orientation
		{
			get { return _orientation; }
			set
			{
				_orientation = value;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				if ((portrait && width > height) || (landscape && height > width))
				{
					int w = width;
					width = height;
					height = w;
				}
			}
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		F9 = 290
	}

	/// <summary>Input fed by Engine's driver methods; a key or button press lasts one frame.</summary>
	public static class Input
	{
		private static readonly List<Touch> touches = new List<Touch>();
		private static readonly HashSet<string> keysDown = new HashSet<string>();
		private static bool mouseHeld;
		private static bool mouseDown;
		private static bool mouseUp;

		public static Vector3 mousePosition { get; private set; }
		public static DeviceOrientation deviceOrientation = DeviceOrientation.Unknown;

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		/// <summary>
		/// Only the left button is tracked, so buttons 1 and 2 always give false here, unlike
		/// Unity, which reports all three mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		public static bool GetKeyDown(KeyCode key)
		{
			return GetKeyDown(key.ToString().ToLowerInvariant());
		}

		/// <summary>
		/// An unknown key name just gives false in this stub, unlike Unity, which throws an
		/// ArgumentException for a key name it does not know.
		/// </summary>
		public static bool GetKeyDown(string name)
		{
			return keysDown.Contains(name.ToLowerInvariant());
		}

		/// <summary>Driver: the mouse moves to position; down presses, up releases the left button.</summary>
		public static void SetMouse(Vector3 position, bool down, bool up)
		{
			mousePosition = position;
			mouseDown |= down && !mouseHeld;
			mouseUp |= up && mouseHeld;
			mouseHeld = (mouseHeld || down) && !up;
		}

		/// <summary>Driver: a key goes down for the next frame ("escape", "f9").</summary>
		public static void PressKey(string name)
		{
			keysDown.Add(name.ToLowerInvariant());
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			mouseDown = false;
			mouseUp = false;
			touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touches.Count; i++)
			{
				Touch t = touches[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touches[i] = t;
			}
		}

		internal static void Reset()
		{
			touches.Clear();
			keysDown.Clear();
			mouseHeld = mouseDown = mouseUp = false;
			mousePosition = Vector3.zero;
			deviceOrientation = DeviceOrientation.Unknown;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
		}
	}

	/// <summary>Key/value saves kept in PlayerPrefs.json in the data folder, written at each change.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;
		private static string folder = Path.Combine(Directory.GetCurrentDirectory(), "data");

		internal static string Folder
		{
			get { return folder; }
			set
			{
				folder = value;
				values = null;
			}
		}

		private static string FilePath
		{
			get { return Path.Combine(folder, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		internal static void Reload()
		{
			values = null;
		}
	}

	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop
	}

	/// <summary>Device values are settings; the defaults describe a plain Android phone.</summary>
	public static class SystemInfo
	{
		public static string deviceModel = "Generic Android Phone";
		public static string deviceName = "phone";
		public static string deviceUniqueIdentifier = "0000000000000000";
		public static DeviceType deviceType = DeviceType.Handheld;
		public static string operatingSystem = "Android OS 4.4";
		public static string processorType = "ARMv7 VFPv3 NEON";
		public static int processorCount = 4;
		public static int systemMemorySize = 2048;
		public static string graphicsDeviceName = "Adreno (TM) 330";
		public static string graphicsDeviceVendor = "Qualcomm";
		public static int graphicsDeviceVendorID = 0;
		public static int graphicsDeviceID = 0;
		public static string graphicsDeviceVersion = "OpenGL ES 3.0";
		public static int graphicsMemorySize = 512;
		public static int graphicsPixelFillrate = -1;
		public static int graphicsShaderLevel = 30;
		public static bool supportsShadows = true;
		public static bool supportsRenderTextures = true;
		public static bool supportsImageEffects = true;
		public static bool supportsVertexPrograms = true;
		public static bool supportsInstancing = false;
		public static bool supports3DTextures = true;
		public static bool supportsComputeShaders = false;
		public static bool supportsAccelerometer = true;
		public static bool supportsGyroscope = true;
		public static bool supportsLocationService = true;
		public static bool supportsVibration = true;
		public static int supportedRenderTargetCount = 1;
	}

	public static class QualitySettings
	{
		private static int level = 3;

		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index)
		{
			level = Mathf.Clamp(index, 0, names.Length - 1);
		}
	}

	/// <summary>Text assets are read from the Resources folder beside the program.</summary>
	public static class Resources
	{
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			string file = Directory.Exists(Folder)
				? Directory.GetFiles(Folder, "*", SearchOption.AllDirectories).FirstOrDefault(f =>
					Path.ChangeExtension(Path.GetRelativePath(Folder, f), null).Replace('\\', '/') == path)
				: null;
			if (file == null)
			{
				return null;
			}
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}

		/// <summary>
		/// Load always builds a TextAsset, so asking for any other type gives null through the
		/// as-cast, while Unity loads the asset as the type asked for.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Engine.AllObjects(type, true);
		}
	}
}
