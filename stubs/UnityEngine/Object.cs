// Stand-in for the engine's object model: Object (destroyed objects compare equal to null),
// GameObject with its components and activation, Component and Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string _name = string.Empty;
		internal bool destroyed;

		public Object()
		{
		}

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && IsNull(this));
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, null, null);
		}

		/// <summary>Removes the object at the end of the frame, or t seconds of game time later.</summary>
		public static void Destroy(Object obj, float t)
		{
			Engine.ScheduleDestroy(obj, t);
		}

		public static void Destroy(Object obj)
		{
			Engine.ScheduleDestroy(obj, 0);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>Components and GameObjects of the type on active GameObjects.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.AllObjects(type, false);
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		private bool _activeSelf = true;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return _activeSelf && !destroyed && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		/// <summary>Objects that become active run Awake and OnEnable; those that stop run OnDisable.</summary>
		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			List<GameObject> hierarchy = transform.Hierarchy().Select(t => t.gameObject).ToList();
			Dictionary<GameObject, bool> before = hierarchy.ToDictionary(g => g, g => g.activeInHierarchy);
			_activeSelf = value;
			foreach (GameObject go in hierarchy)
			{
				if (before[go] != go.activeInHierarchy)
				{
					go.OnActiveChanged(!before[go]);
				}
			}
		}

		internal void OnActiveChanged(bool nowActive)
		{
			// A particle system that plays on awake plays again from its start when its object is activated.
			if (nowActive && particleSystem != null && particleSystem.playOnAwake)
			{
				particleSystem.Play();
			}
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				if (nowActive)
				{
					Engine.Activate(behaviour);
				}
				else
				{
					Engine.Deactivate(behaviour);
				}
			}
		}

		public bool CompareTag(string tag)
		{
			// Only compares the two strings, so a tag that is not defined in the project simply
			// gives false here, while Unity reports an error for it.
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => a.GetTypes())
				.FirstOrDefault(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
			if (type == null)
			{
				Debug.LogError("AddComponent: no component class named " + className);
				return null;
			}
			return AddComponent(type);
		}

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.gameObject = this;
			component.name = name;
			components.Add(component);
			if (component is MonoBehaviour)
			{
				Engine.Added((MonoBehaviour)component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return transform.Hierarchy()
				.Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.GetComponents<T>())
				.ToArray();
		}

		/// <summary>Calls the named method on every MonoBehaviour of this object, whatever its visibility.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				received |= Engine.Call(behaviour, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public static GameObject Find(string name)
		{
			// The whole name is compared as one string, so "Parent/Child" only matches an object
			// with exactly that name, unlike Unity, where a slash makes Find walk down the
			// hierarchy by path.
			return Engine.AllObjects(typeof(GameObject), false).Cast<GameObject>().FirstOrDefault(g => g.name == name);
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that is not defined just gives null in this stub, unlike Unity, which throws
			// for an undefined tag.
			return Engine.AllObjects(typeof(GameObject), false).Cast<GameObject>().FirstOrDefault(g => g.tag == tag);
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
			internal set { _gameObject = value; }
		}

		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Camera camera { get { return gameObject.camera; } }
		public Animation animation { get { return gameObject.animation; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }

		public override string name
		{
			get { return gameObject != null ? gameObject.name : base.name; }
			set
			{
				if (gameObject != null)
				{
					gameObject.name = value;
				}
				base.name = value;
			}
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return gameObject.tag == tag;
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		/// <summary>Enabling an active MonoBehaviour runs OnEnable, disabling runs OnDisable.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour != null && gameObject != null && gameObject.activeInHierarchy && !value)
				{
					Engine.Disable(behaviour);
				}
				_enabled = value;
				if (behaviour != null && gameObject != null && gameObject.activeInHierarchy && value)
				{
					Engine.Activate(behaviour);
				}
			}
		}
	}
}
