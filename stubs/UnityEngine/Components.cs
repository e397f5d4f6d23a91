// Stand-ins for the engine's built-in components and assets. Physics is kept plain (velocity and
// drag, no gravity, no collision detection); animation plays clips by time and events only; audio,
// rendering and particles keep state only, since nothing is heard or drawn here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	/// <summary>Holds velocity; forces apply on the next fixed step and non-kinematic bodies move by their velocity.</summary>
	public class Rigidbody : Component
	{
		private readonly List<KeyValuePair<Vector3, ForceMode>> forces = new List<KeyValuePair<Vector3, ForceMode>>();
		private bool sleeping;

		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			forces.Add(new KeyValuePair<Vector3, ForceMode>(force, mode));
			sleeping = false;
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void Sleep()
		{
			sleeping = true;
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}

		public void WakeUp()
		{
			sleeping = false;
		}

		internal void Integrate(float dt)
		{
			if (isKinematic)
			{
				forces.Clear();
				return;
			}
			foreach (KeyValuePair<Vector3, ForceMode> force in forces)
			{
				switch (force.Value)
				{
					case ForceMode.Force:
						velocity += force.Key * (dt / mass);
						break;
					case ForceMode.Acceleration:
						velocity += force.Key * dt;
						break;
					case ForceMode.Impulse:
						velocity += force.Key / mass;
						break;
					default:
						velocity += force.Key;
						break;
				}
			}
			forces.Clear();
			if (sleeping)
			{
				return;
			}
			velocity *= Mathf.Clamp01(1f - drag * dt);
			// Angular velocity is only damped here and never turns the transform, while Unity
			// rotates the body by it.
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			transform.position += velocity * dt;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>World-space box around the object: its position and scale.</summary>
		public virtual Bounds bounds
		{
			// SphereCollider has no override, so a sphere's bounds here come from its scale alone
			// and its radius is not used, unlike Unity.
			get { return new Bounds(transform.position, transform.lossyScale); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public Vector3 extents
		{
			get { return size * 0.5f; }
			set { size = value * 2f; }
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 worldSize = new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z));
				// Rotation is ignored, so a turned box keeps its unrotated size; Unity's bounds
				// grow to enclose the rotated box.
				return new Bounds(transform.TransformPoint(center), worldSize);
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	/// <summary>A contact as the receiving object sees it: the members describe the other object.</summary>
	public class Collision
	{
		public Collision(GameObject self, GameObject other)
		{
			gameObject = other;
			Vector3 selfVelocity = self.rigidbody != null ? self.rigidbody.velocity : Vector3.zero;
			Vector3 otherVelocity = other.rigidbody != null ? other.rigidbody.velocity : Vector3.zero;
			relativeVelocity = otherVelocity - selfVelocity;
			Vector3 normal = (self.transform.position - other.transform.position).normalized;
			// One contact point, halfway between the two objects' positions, with the normal along
			// the line between their centres; Unity reports points and normals on the touching
			// surfaces.
			contacts = new[] { new ContactPoint { point = (self.transform.position + other.transform.position) * 0.5f, normal = normal } };
		}

		public GameObject gameObject { get; private set; }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public Vector3 relativeVelocity { get; private set; }
		public ContactPoint[] contacts { get; private set; }

		public Vector3 impactForceSum
		{
			get { return relativeVelocity; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		/// <summary>The renderer's own copy of its material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !sharedMaterial.instance)
				{
					sharedMaterial = new Material(sharedMaterial) { instance = true };
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count)
		{
			Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}

		public int positionCount
		{
			get { return positions.Length; }
		}
	}

	public class Shader : Object
	{
		public static int globalMaximumLOD = int.MaxValue;

		public static Shader Find(string name)
		{
			// Any name gives a new shader here; Unity returns null for a shader it cannot find.
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal bool instance;

		public Shader shader;
		public Texture mainTexture;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color color;
			return colors.TryGetValue(propertyName, out color) ? color : Color.white;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		/// <summary>A 1x1 white PNG, the blank placeholder for every picture.</summary>
		internal static readonly byte[] BlankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Reads the size from a PNG header; other data leaves the texture as it is.</summary>
		public bool LoadImage(byte[] data)
		{
			// JPG data, which Unity also decodes, returns false here, and a PNG sets only the
			// size, with no pixels read.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	/// <summary>Keeps what would be heard: the clip playing and the last one-shot.</summary>
	public class AudioSource : Behaviour
	{
		private float playUntil = float.NegativeInfinity;

		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool mute;
		public AudioClip LastPlayed { get; private set; }

		public bool isPlaying
		{
			get { return loop ? playUntil > float.NegativeInfinity : Time.time < playUntil; }
		}

		public void Play()
		{
			LastPlayed = clip;
			playUntil = clip != null ? Time.time + clip.length / Math.Max(pitch, 0.01f) : Time.time;
		}

		public void Stop()
		{
			playUntil = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			LastPlayed = clip;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	/// <summary>A perspective or orthographic camera looking down its local +z axis.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
			}
		}

		public float fov
		{
			get { return fieldOfView; }
			set { fieldOfView = value; }
		}

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		private Vector2 HalfSize(float distance)
		{
			float halfHeight = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfHeight * aspect, halfHeight);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfSize(local.z);
			return new Vector3((local.x / half.x + 1) * 0.5f * Screen.width, (local.y / half.y + 1) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfSize(position.z);
			Vector3 local = new Vector3((position.x * 2 - 1) * half.x, (position.y * 2 - 1) * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1));
			return new Ray(near, far - near);
		}
	}

	/// <summary>
	/// Plays its clip on game time, calling each event's function on its object (as SendMessage
	/// does) as the clip passes the event's time, and stops at the clip's end. A name it has no clip
	/// for plays as a state with no end.
	/// </summary>
	public class Animation : Behaviour
	{
		private AnimationClip playingClip;
		private float time;

		public AnimationClip clip;

		public string Playing { get; private set; }

		public bool isPlaying
		{
			get { return Playing != null; }
		}

		public bool Play(string animation)
		{
			if (Playing != animation)
			{
				time = 0;
			}
			Playing = animation;
			playingClip = clip != null && clip.name == animation ? clip : null;
			// Returns true even when no clip has this name; Unity returns false for a state it
			// cannot find.
			return true;
		}

		public bool Play()
		{
			return Play(clip != null ? clip.name : "default");
		}

		public void Stop()
		{
			Playing = null;
			time = 0;
		}

		public void Rewind()
		{
			time = 0;
		}

		public bool IsPlaying(string name)
		{
			return Playing == name;
		}

		internal void Sample(float deltaTime)
		{
			AnimationClip sampled = playingClip;
			if (!enabled || sampled == null || Playing != sampled.name)
			{
				return;
			}
			float from = time;
			time += deltaTime;
			bool ended = time >= sampled.length;
			foreach (AnimationEvent evt in sampled.events.OrderBy(e => e.time))
			{
				if (evt.time >= from && (evt.time < time || ended) && Playing == sampled.name)
				{
					gameObject.SendMessage(evt.functionName, null);
				}
			}
			if (ended && Playing == sampled.name)
			{
				Stop();
			}
		}
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public float length;

		public void AddEvent(AnimationEvent evt)
		{
			events.Add(evt);
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	/// <summary>Keeps the parameters an animation controller would read.</summary>
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.ContainsKey(name) ? (float)parameters[name] : 0f; }
	}

	/// <summary>Keeps the emitter's settings and whether it plays; particles live startLifetime after a stop.</summary>
	public class ParticleSystem : Component
	{
		/// <summary>
		/// playOnAwake is not read: every system counts as playing from the moment it is created,
		/// while Unity leaves one with playOnAwake off stopped.
		/// </summary>
		private bool playing = true;
		private float playedAt = Time.time;
		private float stoppedAt = float.NegativeInfinity;

		public float duration = 5;
		public bool loop = true;
		public bool playOnAwake = true;
		public Color startColor = Color.white;
		public float startSpeed = 5;
		public float startLifetime = 5;
		public float playbackSpeed = 1;
		public float emissionRate = 10;
		public bool enableEmission = true;

		/// <summary>A system that does not loop stops once duration has passed since it started playing.</summary>
		public bool isPlaying
		{
			get { return playing && (loop || Time.time < playedAt + duration); }
		}

		public void Play()
		{
			playing = true;
			playedAt = Time.time;
		}

		public void Stop()
		{
			if (isPlaying)
			{
				playing = false;
				stoppedAt = Time.time;
			}
		}

		/// <summary>Its particles live out startLifetime after it stops.</summary>
		public bool IsAlive()
		{
			return isPlaying || Time.time < (playing ? playedAt + duration : stoppedAt) + startLifetime;
		}
	}
}
