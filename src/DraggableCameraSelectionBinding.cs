/*
 * Each list item carries one: the item whose collider lies under ViewportSelectionPoint of the
 * list's draggable camera is selected through the items source, and a selected item pulls the
 * camera onto itself, eased by SmoothDamp or jumped in snap mode. Items with the same GroupId
 * share a static flag, so while one moves the camera the others detect no new selection. Logic
 * runs only while the screen orientation matches the one InitSelection recorded; on change,
 * LateUpdate re-initializes. Selecting plays Sound, throttled across all instances.
 */
using EZData;
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
	
[System.Serializable]
[AddComponentMenu("NGUI/NData/Draggable Camera Selection Binding")]
public class DraggableCameraSelectionBinding : NguiBinding 
{
	/// <summary>
	/// Static, so at most one selection sound plays per 0.5 s across every instance.
	/// </summary>
	private static float nextSound = 0;
	private static float nextSoundTimeout = 0.5f;

	private Transform t;
	private UIDraggableCamera draggableCamera;
	private NguiListItemTemplate listItemTemplate;
	private NguiItemsSourceBinding itemsSource;
	private NguiItemDataContext dataContext;
	private Collection dataCollection;
	private bool MovingToSelection;
	private bool SnapMode;
	private bool portrait;
	/// <summary>
	/// Momentum above MomentumThreshold counts as a strong drag that cancels or blocks centering;
	/// above MinorMomentumThreshold the horizontal case checks the drag direction first.
	/// </summary>
	private float MomentumThreshold = 50;
	private float MinorMomentumThreshold = 0.1f;
	private float CenteringSmoothTime = 0.3f;
	private Vector3 cameraVelocity = Vector3.zero;

	private class Group
	{
		public bool MovingToSelection;
	}

	/// <summary>
	/// Static state keyed by GroupId; CurrentGroup creates an entry on first access.
	/// </summary>
	private static Dictionary<int, Group> GroupState = new Dictionary<int, Group>();

	private Group CurrentGroup
	{
		get
		{
			if (!GroupState.ContainsKey(GroupId))
			{
				GroupState[GroupId] = new Group();
			}
			return GroupState[GroupId];
		}
	}

	public int GroupId;
	public Vector3 ViewportSelectionPoint = new Vector3(0.5f, 0.5f, 0);
	public AudioClip Sound;
	public float Volume = 1f;
	public float Pitch = 1f;

	private bool _IsMoving;
	private bool IsMoving 
	{ 
		get { return _IsMoving; } 

		set
		{
			if (_IsMoving != value)
			{
				_IsMoving = value;
			}
		} 
	}



	/// <summary>
	/// Static event raised when the camera, after moving, reaches the selected item in the
	/// horizontal case.
	/// </summary>
	public static event EventHandler Stable;
	
	public override void Start() 
	{
		base.Start();

		t = transform;
		draggableCamera = NguiUtils.GetComponentInParents<NguiListItemTemplate>(gameObject).DraggableCamera;
		dataContext = NguiUtils.GetComponentAs<NguiItemDataContext>(gameObject);
		dataContext.OnSelectedChange += OnSelectionChange;
		itemsSource = NguiUtils.GetComponentInParents<NguiItemsSourceBinding>(gameObject);
		
		// InitSelection reads dataCollection.SelectedIndex, so UpdateBinding must have set
		// dataCollection by now.
		InitSelection();
	}

	void Update()
	{
		// Skips the frame in which orientation changed; LateUpdate then calls InitSelection to
		// record the new orientation.
		if (portrait != Singleton<ScreenOrientationController>.Instance.Portrait)
			return;

		if (dataContext.Selected)
		{
			MoveCameraToSelection();
		}
		else
		{
			DetectSelection();
		}
	}

	void LateUpdate()
	{
		if (portrait != Singleton<ScreenOrientationController>.Instance.Portrait)
		{
			InitSelection();
			return;
		}
		else
		{
			Update();
		}
	}

	public override void UpdateBinding()
	{
		NguiDataContext context = GetContext(Path);
		
		if (context == null)
		{
			return;
		}
		
		// Cached for InitSelection and IsTail; a missing context or collection leaves the previous
		// value in place.
		dataCollection = context.FindCollection(Path, this);

		if (dataCollection == null)
		{
			return;
		}
	}

	private void InitSelection()
	{
		portrait = Singleton<ScreenOrientationController>.Instance.Portrait;

		bool selected = dataContext.Selected;

		// select if not already selected and this item is the collection's selected index
		// allows default selection command to be overridden
		if (!dataContext.Selected && dataContext.Index == dataCollection.SelectedIndex)
		{
			dataContext.SetSelected(true);
			selected = true;
		}

		if (selected)
		{
			SetMovingToSelection(true);
			// Snap mode makes the first centering jump straight to the item instead of easing.
			SnapMode = true;
		}
		else
		{
			MovingToSelection = false;
		}
	}

	private void OnSelectionChange()
	{
		if (dataContext.Selected)
		{
			SetMovingToSelection(true);
			PlaySound();
		}
		else
		{
			// Deselecting clears only this item's flag, not the group's.
			MovingToSelection = false;
		}
	}

	private void PlaySound()
	{
		if (Time.realtimeSinceStartup < nextSound)
		{
			return;
		}

		if (dataContext.Selected && Sound != null)
		{
			NGUITools.PlaySound(Sound, Volume, Pitch);
			nextSound = Time.realtimeSinceStartup + nextSoundTimeout;
		}
	}

	private void DetectSelection()
	{
		// While any item in the group is moving the camera, scrolling selects nothing.
		if (CurrentGroup.MovingToSelection)
			return;

		// only scrolling
		if (IsInCameraSelection())
		{
			itemsSource.OnSelectionChange(gameObject);
		}
	}

	private bool IsInCameraSelection()
	{
		Vector3 point = draggableCamera.camera.ViewportToWorldPoint(ViewportSelectionPoint);
		point = new Vector3(point.x, point.y, t.position.z);

		Bounds bounds = t.collider.bounds;
		// The bounds get a depth of 100 so the collider's own depth never excludes the point.
		bounds = new Bounds(bounds.center, new Vector3(bounds.size.x, bounds.size.y, 100));

		bool contains = bounds.Contains(point);
		if (contains)
		{
			return true;
		}
		
		// The first item also claims the point when it lies before it on the scroll axis, and the
		// last when it lies beyond it, so overscrolling selects the end item.
		if (IsTip())
		{
			if (draggableCamera.scale.x > 0 && point.x < t.position.x)
				return true;
			if (draggableCamera.scale.y > 0 && point.y < t.position.y)
				return true;
		}
		if (IsTail())
		{
			if (draggableCamera.scale.x > 0 && point.x > t.position.x)
				return true;
			if (draggableCamera.scale.y > 0 && point.y > t.position.y)
				return true;
		}

		return false;
	}

	private void MoveCameraToSelection()
	{
		// Another item of the group is moving the camera; this one waits.
		if (CurrentGroup.MovingToSelection && !MovingToSelection)
			return;

		// moving to selection is over once the item has reached selection and not during animation
		if (!MovingToSelection && !IsInCameraSelection())
			return;

		// selected, but in animation
		if (MovingToSelection)
		{
			// Outside snap mode, arriving under the point ends the move.
			if (IsInCameraSelection() && !SnapMode)
			{
				SetMovingToSelection(false);
			}

			// The user pressing the camera cancels the move.
			if (draggableCamera.IsPressed)
			{
				SetMovingToSelection(false);
				return;
			}

			// check if down drag
			if (HasReachedMomentumThreshold())
			{
				SetMovingToSelection(false);
				return;
			}
		}
		
		// only the person who grabbed the last momentum gets to control this thing
		if (HasReachedMomentumThreshold())
		{
			return;
		}

		// only a non-pressed object may snap
		if (draggableCamera.IsPressed)
			return;

		draggableCamera.DisableSpringMovement();

		Transform ct = draggableCamera.transform;

		if (draggableCamera.scale.x > 0)
		{
			// horizontal only, check draggable camera for the horizontal scale
			Vector3 srcPos = ct.position;
			// Only the camera's x moves, to the item's x.
			Vector3 dstPos = new Vector3(t.position.x, srcPos.y, srcPos.z);
			Vector3 diff = dstPos - srcPos;

			// reached target
			if (diff.magnitude < 0.0001f)
			{
				if (IsMoving && Stable != null)
				{
					Stable(this, EventArgs.Empty);
				}
				IsMoving = false;

				if (SnapMode)
				{
					SnapMode = false;
				}
			}
			else
			{
				IsMoving = true;
			}

			// colliding with inertia
			if (HasReachedMinorMomentumThreshold())
			{
				// If momentum points away from the item, middle items give way and stop; the first
				// item yields only to positive momentum, the last only to negative.
				float currentX = draggableCamera.currentMomentum.normalized.x;

				if (currentX != 0)
				{
					if (diff.normalized.x != currentX)
					{
						if (!IsTipOrTail())
							return;
						if (IsTip() && currentX > 0) 
							return;
						if (IsTail() && currentX < 0)
							return;
					}
				}	
			}

			draggableCamera.currentMomentum = Vector2.zero;
			if (SnapMode)
			{
				draggableCamera.transform.position = dstPos;
			}
			else
			{
				// cameraVelocity carries between frames so SmoothDamp eases in over about
				// CenteringSmoothTime (0.3 s).
				draggableCamera.transform.position = Vector3.SmoothDamp(srcPos, dstPos, ref cameraVelocity, CenteringSmoothTime);
			}

		}
		else if (draggableCamera.scale.y > 0)
		{
			// vertical only
			Vector3 srcPos = ct.position;
			Vector3 dstPos = new Vector3(srcPos.x, t.position.y, srcPos.z);
			Vector3 diff = dstPos - srcPos;

			// Vertical case: middle items yield to any momentum pointing away from them, the first
			// and last always center, and neither Stable nor SnapMode clearing happens here.
			if (!IsTipOrTail())
			{
				float currentY = draggableCamera.currentMomentum.normalized.y;
				
				if (currentY != 0)
				{
					if (diff.normalized.y != currentY)
						return;
				}
			}

			draggableCamera.currentMomentum = Vector2.zero;
			if (SnapMode)
			{
				draggableCamera.transform.position = dstPos;
			}
			else
			{
				draggableCamera.transform.position = Vector3.SmoothDamp(srcPos, dstPos, ref cameraVelocity, CenteringSmoothTime);
			}	
		}
	}

	private bool HasReachedMomentumThreshold()
	{
		return (draggableCamera.currentMomentum.magnitude > MomentumThreshold);
	}

	private bool HasReachedMinorMomentumThreshold()
	{
		return (draggableCamera.currentMomentum.magnitude > MinorMomentumThreshold);
	}

	private void SetMovingToSelection(bool movingToSelection)
	{
		MovingToSelection = movingToSelection;
		CurrentGroup.MovingToSelection = movingToSelection;
	}
	
	private bool IsTip()
	{
		// First index is the tip; IsTail stays false until the collection is known.
		return (dataContext.Index == 0);
	}
	
	private bool IsTail()
	{
		if (dataCollection == null)
			return false;
		
		return (dataContext.Index == dataCollection.ItemsCount - 1);
	}

	private bool IsTipOrTail()
	{
		return (IsTip() || IsTail());
	}
}
