// Stand-in for the NGUI widgets and helpers the game uses: widget state, tweens over time and the
// UI camera's input switches. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1;
}

public class UISprite : UIWidget
{
}

/// <summary>Scales the UI to a fixed virtual height.</summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	public float pixelSizeAdjustment
	{
		get { return (float)manualHeight / Mathf.Max(1, Screen.height); }
	}
}

/// <summary>The camera that turns input into UI events; eventHandler is the one in the scene.</summary>
public class UICamera : MonoBehaviour
{
	public bool useMouse = true;
	public bool useTouch = true;

	public static UICamera eventHandler
	{
		get { return (UICamera)FindObjectOfType(typeof(UICamera)); }
	}
}

public class UITable : MonoBehaviour
{
	public Vector2 padding = Vector2.zero;

	/// <summary>The active child transforms, in name order.</summary>
	public List<Transform> children
	{
		get
		{
			return transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => t.name).ToList();
		}
	}

	/// <summary>Lays the children out left to right in one row, each as wide as its collider with padding on both sides.</summary>
	public void Reposition()
	{
		float x = 0;
		foreach (Transform child in children)
		{
			float width = child.collider != null ? child.collider.bounds.size.x : 0;
			child.localPosition = new Vector3(x + padding.x + width / 2, 0, 0);
			x += width + padding.x * 2;
		}
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center
	}

	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}

/// <summary>A camera dragged over a list: its momentum fades each frame.</summary>
public class UIDraggableCamera : MonoBehaviour
{
	public Vector2 scale = new Vector2(1, 0);
	public Vector2 currentMomentum = Vector2.zero;
	public bool IsPressed { get; private set; }
	public bool SpringEnabled { get; private set; }

	public void Press(bool isPressed)
	{
		IsPressed = isPressed;
		SpringEnabled = !isPressed;
	}

	public void DisableSpringMovement()
	{
		SpringEnabled = false;
	}

	private void Update()
	{
		if (!IsPressed)
		{
			currentMomentum = currentMomentum * Mathf.Clamp01(1f - 9f * Time.deltaTime);
		}
	}
}

/// <summary>
/// Runs a tween from 0 to 1 over duration, then calls onFinished and the eventReceiver's
/// callWhenFinished method, and disables itself.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	private float factor;

	public OnFinished onFinished;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public float duration = 1;

	public void Reset()
	{
		factor = 0;
		Sample(0);
	}

	public void Play(bool forward)
	{
		enabled = true;
	}

	private void Update()
	{
		factor = duration > 0 ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1;
		Sample(factor);
		if (factor >= 1)
		{
			enabled = false;
			if (onFinished != null)
			{
				onFinished(this);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1;
	public float to = 1;

	protected override void Sample(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.alpha = Mathf.Lerp(from, to, factor);
		}
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

public static class NGUITools
{
	private static AudioSource source;

	/// <summary>Plays a UI sound through one audio source kept across scenes.</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || AudioListener.volume * volume < 0.01f)
		{
			return null;
		}
		if (source == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			Object.DontDestroyOnLoad(go);
			source = go.AddComponent<AudioSource>();
		}
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
		return source;
	}

	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		return PlaySound(clip, volume, 1f);
	}

	public static AudioSource PlaySound(AudioClip clip)
	{
		return PlaySound(clip, 1f, 1f);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return NguiUtils.GetComponentInParents<T>(go);
	}
}

public static class NGUIMath
{
	public static float Lerp(float from, float to, float factor)
	{
		return from * (1f - factor) + to * factor;
	}

	/// <summary>World bounds of the active widgets below the transform, each as big as its scale.</summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0)
		{
			return new Bounds(trans.position, Vector3.zero);
		}
		Bounds bounds = new Bounds(widgets[0].transform.position, Vector3.zero);
		foreach (UIWidget widget in widgets)
		{
			Vector3 half = widget.transform.lossyScale * 0.5f;
			bounds.Encapsulate(widget.transform.position - half);
			bounds.Encapsulate(widget.transform.position + half);
		}
		return bounds;
	}
}
