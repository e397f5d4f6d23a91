// Not engine API: the driver that the host program and the tests use in place of the engine's
// player loop. It registers scene builders, loads scenes, runs frames, and delivers application
// pause/quit and contacts between objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static List<Action> posted = new List<Action>();
		private static AsyncOperation pendingLoad;
		private static int building;
		private static float fixedTime;

		/// <summary>Exceptions thrown by game code during lifecycle calls; the engine logs them and goes on.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public const float FixedDeltaTime = 0.02f;

		public static void RegisterScene(string name, Action builder)
		{
			scenes[name] = builder;
		}

		/// <summary>
		/// Runs build with Awake and OnEnable held back, then runs them in creation order, as a scene
		/// load does once every serialised field is in place.
		/// </summary>
		public static void Build(Action build)
		{
			building++;
			try
			{
				build();
			}
			finally
			{
				building--;
			}
			if (building == 0)
			{
				List<MonoBehaviour> pending = pendingAwake.ToList();
				pendingAwake.Clear();
				foreach (MonoBehaviour behaviour in pending)
				{
					if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
					{
						Activate(behaviour);
					}
				}
			}
		}

		/// <summary>Destroys every root object not kept by DontDestroyOnLoad and builds the named scene.</summary>
		public static void LoadScene(string name)
		{
			// Root objects are destroyed and the name recorded before the name is checked, so an
			// unknown scene leaves an empty world; Unity keeps the current scene when the load
			// fails.
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
			{
				DestroyNow(go);
			}
			Application.loadedLevelName = name;
			Action builder;
			if (!scenes.TryGetValue(name, out builder))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Build(builder);
		}

		internal static AsyncOperation RequestLoad(string name, bool async)
		{
			pendingLoad = new AsyncOperation(name, async);
			return pendingLoad;
		}

		/// <summary>Queues an action for the start of the next frame, as a native plugin's message arrives.</summary>
		public static void Post(Action action)
		{
			posted.Add(action);
		}

		/// <summary>One frame: Start, fixed steps with physics, Update, Invoke, coroutines, animations, LateUpdate, then destroys and loads.</summary>
		public static void Step(float deltaTime)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += deltaTime;
			Time.unscaledDeltaTime = deltaTime;
			float scaled = deltaTime * Time.timeScale;
			Time.time += scaled;

			List<Action> actions = posted;
			posted = new List<Action>();
			foreach (Action action in actions)
			{
				Guard(action);
			}

			foreach (MonoBehaviour behaviour in Live())
			{
				if (!behaviour.started)
				{
					behaviour.started = true;
					object result = Invoke(behaviour, "Start", null);
					if (result is IEnumerator)
					{
						behaviour.StartCoroutine((IEnumerator)result);
					}
				}
			}

			fixedTime += scaled;
			// No cap here: a long frame runs every fixed step it owes, where Unity limits the
			// catch-up to Time.maximumDeltaTime.
			while (fixedTime >= FixedDeltaTime)
			{
				fixedTime -= FixedDeltaTime;
				Time.deltaTime = FixedDeltaTime;
				foreach (MonoBehaviour behaviour in Live().Where(b => b.started))
				{
					Invoke(behaviour, "FixedUpdate", null);
				}
				foreach (Rigidbody body in AllObjects(typeof(Rigidbody), false).Cast<Rigidbody>())
				{
					body.Integrate(FixedDeltaTime);
				}
			}
			Time.deltaTime = scaled;

			foreach (MonoBehaviour behaviour in Live().Where(b => b.started))
			{
				Invoke(behaviour, "Update", null);
			}

			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.awoken && !b.destroyed))
			{
				foreach (MonoBehaviour.InvokeCall call in behaviour.invokes.ToList())
				{
					if (call.Time > Time.time || !behaviour.invokes.Contains(call) || behaviour.destroyed)
					{
						continue;
					}
					if (call.Rate < 0)
					{
						behaviour.invokes.Remove(call);
					}
					else
					{
						call.Time = Math.Max(call.Time + call.Rate, call.Rate > 0 ? 0 : Time.time + 1e-4f);
					}
					Call(behaviour, call.Method, null);
				}
			}

			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.gameObject.activeInHierarchy && !b.destroyed))
			{
				foreach (Coroutine coroutine in behaviour.coroutines.ToList())
				{
					Guard(coroutine.Step);
				}
				behaviour.coroutines.RemoveAll(c => c.done);
			}

			foreach (Animation animation in AllObjects(typeof(Animation), false).Cast<Animation>())
			{
				animation.Sample(scaled);
			}

			foreach (MonoBehaviour behaviour in Live().Where(b => b.started))
			{
				Invoke(behaviour, "LateUpdate", null);
			}

			foreach (KeyValuePair<Object, float> entry in destroyQueue.Where(e => e.Value <= Time.time).ToList())
			{
				destroyQueue.Remove(entry);
				DestroyNow(entry.Key);
			}

			if (pendingLoad != null && pendingLoad.Advance())
			{
				AsyncOperation load = pendingLoad;
				pendingLoad = null;
				LoadScene(load.sceneName);
				// progress stays at 0.9 after isDone is set; Unity reports 1 once a load is done.
				load.isDone = true;
			}

			Input.EndFrame();
		}

		/// <summary>Runs frames of the given step until the given game time has passed.</summary>
		public static void Run(float seconds, float deltaTime)
		{
			for (float elapsed = 0; elapsed < seconds - 1e-5f; elapsed += deltaTime)
			{
				Step(deltaTime);
			}
		}

		public static void Run(float seconds)
		{
			Run(seconds, 1f / 30f);
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.awoken && !b.destroyed).ToList())
			{
				Call(behaviour, "OnApplicationPause", paused);
			}
		}

		public static void ApplicationQuit()
		{
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.awoken && !b.destroyed).ToList())
			{
				Call(behaviour, "OnApplicationQuit", null);
			}
		}

		/// <summary>
		/// The ball meets an object: trigger colliders get OnTriggerEnter and OnTriggerStay on both
		/// sides, solid ones OnCollisionEnter with a Collision built from the two objects.
		/// </summary>
		public static void Touch(GameObject a, GameObject b)
		{
			// No Rigidbody is needed here; Unity sends trigger and collision messages only when
			// one of the two objects has a Rigidbody.
			bool trigger = (a.collider != null && a.collider.isTrigger) || (b.collider != null && b.collider.isTrigger);
			if (trigger)
			{
				a.SendMessage("OnTriggerEnter", b.collider, SendMessageOptions.DontRequireReceiver);
				b.SendMessage("OnTriggerEnter", a.collider, SendMessageOptions.DontRequireReceiver);
				a.SendMessage("OnTriggerStay", b.collider, SendMessageOptions.DontRequireReceiver);
				b.SendMessage("OnTriggerStay", a.collider, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				a.SendMessage("OnCollisionEnter", new Collision(a, b), SendMessageOptions.DontRequireReceiver);
				b.SendMessage("OnCollisionEnter", new Collision(b, a), SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>Destroys every object and clears time, input, saves in memory and queued work.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList())
			{
				go.keepOnLoad = false;
			}
			foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList())
			{
				DestroyNow(go);
			}
			objects.Clear();
			pendingAwake.Clear();
			destroyQueue.Clear();
			posted.Clear();
			Exceptions.Clear();
			pendingLoad = null;
			building = 0;
			fixedTime = 0;
			Time.Reset();
			Input.Reset();
			AudioListener.volume = 1;
			PlayerPrefs.Reload();
			Application.loadedLevelName = string.Empty;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void Added(MonoBehaviour behaviour)
		{
			if (building > 0)
			{
				pendingAwake.Add(behaviour);
			}
			else if (behaviour.gameObject.activeInHierarchy)
			{
				Activate(behaviour);
			}
		}

		internal static void Activate(MonoBehaviour behaviour)
		{
			if (building > 0 && !behaviour.awoken)
			{
				return;
			}
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Invoke(behaviour, "Awake", null);
			}
			if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
			{
				Invoke(behaviour, "OnEnable", null);
			}
		}

		internal static void Disable(MonoBehaviour behaviour)
		{
			if (behaviour.awoken && behaviour.enabled)
			{
				Invoke(behaviour, "OnDisable", null);
			}
		}

		internal static void Deactivate(MonoBehaviour behaviour)
		{
			Disable(behaviour);
			behaviour.StopAllCoroutines();
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (obj != null)
			{
				destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<Transform> hierarchy = go.transform.Hierarchy().ToList();
				foreach (Transform t in hierarchy)
				{
					foreach (Component component in t.gameObject.components.ToList())
					{
						DestroyNow(component);
					}
				}
				foreach (Transform t in hierarchy)
				{
					t.gameObject.destroyed = true;
					t.destroyed = true;
					objects.Remove(t.gameObject);
				}
				go.transform.SetParent(null, false);
				return;
			}
			MonoBehaviour behaviour = obj as MonoBehaviour;
			if (behaviour != null && behaviour.awoken)
			{
				if (behaviour.gameObject.activeInHierarchy)
				{
					Deactivate(behaviour);
				}
				Invoke(behaviour, "OnDestroy", null);
			}
			obj.destroyed = true;
			if (obj is Component && !(obj is Transform))
			{
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
		}

		private static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
		}

		/// <summary>Awake, enabled behaviours on active objects.</summary>
		private static IEnumerable<MonoBehaviour> Live()
		{
			return Behaviours().Where(b => b.awoken && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy).ToList();
		}

		internal static Object[] AllObjects(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects.ToList())
			{
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				found.AddRange(go.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed));
			}
			return found.ToArray();
		}

		/// <summary>Calls a method of the behaviour by name, whatever its visibility; false when it has none.</summary>
		internal static bool Call(MonoBehaviour behaviour, string name, object argument)
		{
			if (Find(behaviour.GetType(), name) == null)
			{
				return false;
			}
			Invoke(behaviour, name, argument);
			return true;
		}

		private static object Invoke(MonoBehaviour behaviour, string name, object argument)
		{
			MethodInfo method = Find(behaviour.GetType(), name);
			if (method == null)
			{
				return null;
			}
			object[] arguments = method.GetParameters().Length == 0 ? null : new object[] { argument };
			try
			{
				return method.Invoke(behaviour, arguments);
			}
			catch (TargetInvocationException e)
			{
				Exceptions.Add(e.InnerException);
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		private static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo method;
			if (methods.TryGetValue(key, out method))
			{
				return method;
			}
			for (Type t = type; t != null && method == null; t = t.BaseType)
			{
				method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
			}
			methods[key] = method;
			return method;
		}

		private static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Exceptions.Add(e);
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// Copies a GameObject hierarchy with its components (public and [SerializeField] fields,
		/// references inside the copy pointing at the copy) or any other object.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.destroyed = false;
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Transform> hierarchy = source.transform.Hierarchy().ToList();
			Build(() =>
			{
				foreach (Transform t in hierarchy)
				{
					GameObject go = new GameObject(t == source.transform ? t.name + "(Clone)" : t.name);
					go.tag = t.gameObject.tag;
					go.layer = t.gameObject.layer;
					map[t.gameObject] = go;
					map[t] = go.transform;
					foreach (Component component in t.gameObject.components.Skip(1))
					{
						Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
						copy.gameObject = go;
						go.components.Add(copy);
						map[component] = copy;
					}
				}
				foreach (Transform t in hierarchy)
				{
					Transform copy = (Transform)map[t];
					if (t != source.transform)
					{
						copy.SetParent((Transform)map[t.parent], false);
					}
					copy.localPosition = t.localPosition;
					copy.localRotation = t.localRotation;
					copy.localScale = t.localScale;
					foreach (Component component in t.gameObject.components.Skip(1))
					{
						CopyFields(component, (Component)map[component], map);
					}
				}
				GameObject root = (GameObject)map[source];
				root.transform.position = position ?? source.transform.position;
				root.transform.rotation = rotation ?? source.transform.rotation;
				foreach (Transform t in hierarchy)
				{
					if (!t.gameObject.activeSelf)
					{
						((Transform)map[t]).gameObject.SetActive(false);
					}
					foreach (MonoBehaviour behaviour in ((Transform)map[t]).gameObject.components.OfType<MonoBehaviour>())
					{
						Added(behaviour);
					}
				}
			});
			return (Object)map[original];
		}

		private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour)
			{
				((Behaviour)to).enabled = ((Behaviour)from).enabled;
			}
			for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute), false)) || field.IsDefined(typeof(SerializeField), true) || type.Assembly == typeof(Engine).Assembly;
					if (!serialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					field.SetValue(to, Remap(field.GetValue(from), map));
				}
			}
		}

		private static object Remap(object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value != null && !(value is ValueType) && map.TryGetValue(value, out mapped))
			{
				return mapped;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			// Any other reference, such as an instance of a plain serializable class, is shared
			// between original and copy here; Unity's Instantiate gives the copy its own instance.
			return value;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		/// <summary>Real seconds an async load takes, as a level does on a device.</summary>
		public const float LoadSeconds = 2;

		internal readonly string sceneName;
		private readonly bool async;
		private readonly float started = Time.realtimeSinceStartup;

		internal AsyncOperation(string sceneName, bool async)
		{
			this.sceneName = sceneName;
			this.async = async;
		}

		public bool isDone { get; internal set; }
		public float progress { get; private set; }
		public bool allowSceneActivation = true;

		/// <summary>Progress rises with real time to 0.9 in LoadSeconds; true once the scene may be loaded.</summary>
		internal bool Advance()
		{
			progress = async ? Math.Min(0.9f, 0.9f * (Time.realtimeSinceStartup - started) / LoadSeconds) : 0.9f;
			return progress >= 0.9f && allowSceneActivation;
		}
	}
}
