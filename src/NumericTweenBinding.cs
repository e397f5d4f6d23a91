/*
 * Animates a data-bound number: when the source property changes, the destination property is
 * reset to the source's previous value and then moved toward the new value over Duration seconds,
 * one step per frame in Update. Either path may point at an int or a float property. Int
 * destinations are rounded toward the target. Writing to the destination from outside during an
 * animation ends it. An optional bool property at FlagPath reflects whether an animation is
 * running.
 */
using System.Collections.Generic;
using EZData;
using UnityEngine;

/// <summary>
/// This script lets you link visual tweening behavior to a value.
/// </summary>

[AddComponentMenu("NGUI/NData/Numeric Tween Binding")]
[System.Serializable]
public class NumericTweenBinding : MonoBehaviour, IBinding
{
	/// <summary>
	/// Filled once in Awake and exposed through ReferencedPaths. The optional flag path is included
	/// only when it is set.
	/// </summary>
	private IList<string> paths = new List<string>();
	private float sourceValue;
	/// <summary>
	/// Cached copy of the destination property. OnDestChange compares against it to detect writes
	/// that did not come from this component.
	/// </summary>
	private float destValue;
	/// <summary>
	/// Endpoints of the current animation, fixed in StartTween. Update interpolates between them.
	/// </summary>
	private float tweenFrom;
	private float tweenTo;
	private bool _tweening;
	private float endTime;

	public string SourcePath;
	public string DestPath;
	public string FlagPath;
	public float Duration;
	// The value is considered equal if it is close enough to the destination.
	public float Threashold = 0.0001f;
	public AudioSource LoopSound;
	public AudioClip CompleteSound;
	public float Volume = 1f;
	public float Pitch = 1f;

	public event System.EventHandler Finished;

	private Dictionary<int, NguiDataContext> _contexts = new Dictionary<int, NguiDataContext>();
	
	private bool tweening
	{
		get
		{
			return _tweening;
		}
		set
		{
			// The flag property is written only on a real transition, so repeated StopTween or
			// StartTween calls do not rewrite it.
			if( _tweening == value )
			{
				return;	
			}
			
			if( FlagPath != null && FlagPath != string.Empty )
			{
				SetFlag( FlagPath, _tweening, value );
			}
			
			_tweening = value;
		}
	}
	
	#region IBinding implementation
	
	public IList<string> ReferencedPaths 
	{
		get{ return paths; }
	}
	
	#endregion
	
	#region MonoBehavior
	
	void Awake()
	{
		paths.Add( SourcePath );
		paths.Add( DestPath );
		
		if( FlagPath != null && FlagPath != string.Empty )
		{
			paths.Add( FlagPath );
		}
	}
	
	void Start()
	{
		UpdateBinding();
	}	
	
	void Update()
	{
	    if( !tweening )
		{
			return;	
		}
		
		// End interpolation in a previous frame when data was changes by third party.
		if( destValue == tweenTo )
		{
			StopTween();	
		}
		
		float value;
		
		// Check for overtime.
		if( Time.time > endTime )
		{
			value = sourceValue;	
		}
		else
		{
			float timeLeft		= endTime - Time.time;
			// Fraction of Duration already elapsed. For example, with Duration 2 and 0.5 s left,
			// (2 - 0.5) / 2 = 0.75, so tweening from 0 to 10 gives 7.5.
			float percentLeft	= ( Duration - timeLeft ) / Duration;
			
			value = Mathf.Lerp( tweenFrom, tweenTo, percentLeft );
		}
		
		if( destValue != value )
		{
			// Rising int targets round up and falling ones round down. With 7.5 on the way to 10
			// this gives 8, so the displayed value moves toward the target every frame.
			destValue = GetRoundedValue( DestPath, value, tweenFrom < tweenTo );
			SetValue( DestPath, destValue );
		}
	}

	#endregion
	
	#region Data binding
	
	public void OnContextChange()
	{
		UpdateBinding();
	}
	
	private void UpdateBinding()
	{
		// Also runs on every context change. AddOnChangeListener removes each handler before
		// adding it, so rebinding never subscribes the same handler twice.
		AddOnChangeListener( SourcePath,new NotifyPropertyChanged( OnSourceChange ) );
		AddOnChangeListener( DestPath,new NotifyPropertyChanged( OnDestChange ) );
	}

	private void AddOnChangeListener( string path, NotifyPropertyChanged listener )
	{
		NguiDataContext context = GetContext( path );
		// A float property is tried first and an int property second. If neither exists at the
		// path, no listener is attached.
		EZData.Property<float> p1 = context.FindProperty<float>( path, this);
		
		if( p1 != null)
		{
			p1.OnChange -= listener;
			p1.OnChange += listener;
			return;
		}
		
		EZData.Property<int> p2 = context.FindProperty<int>( path, this);
		
		if( p2 != null)
		{
			p2.OnChange -= listener;
			p2.OnChange += listener;
			return;
		}
	}
	
	private void OnSourceChange()
	{
		// The previous source value becomes the animation's starting point, so the displayed value
		// slides from where the source was.
		float oldSourceValue = GetPreviousValue( SourcePath );
		float newSourceValue = GetValue( SourcePath );
		
		sourceValue = newSourceValue;
		destValue = GetValue( DestPath );
		
		// Dest is already set to source.
		if( destValue == sourceValue )
		{
			if( tweening )
			{
				StopTween();
			}
			return ;	
		}	
		
		// Start from the known previous state.
		destValue = oldSourceValue;
		SetValue( DestPath, destValue );
		
		// If the different is to small ignore.
		if( System.Math.Abs( sourceValue - destValue ) <= Threashold )
		{
			destValue = sourceValue;
			SetValue( DestPath, destValue );
			
			if( tweening )
			{
				StopTween();
			}
		}
		
		StartTween();
	}
	
	private void OnDestChange()
	{
		float oldDestValue = destValue;
		destValue = GetValue( DestPath );
		
		// The cache already holds the value this component writes, so a difference here means
		// another writer changed the destination and the animation yields to it.
		bool hasJumpedFromRest = destValue != oldDestValue;
		if( hasJumpedFromRest && tweening )
		{
			StopTween();
		}
	}
	
	#endregion

	#region Tween
	
	private void StartTween()
	{
		// StartTween can be called again mid-animation. It restarts the timer and begins from
		// whatever destValue currently holds.
		endTime						= Time.time + Duration;
		
		tweenFrom					= destValue;
		tweenTo						= sourceValue;
		tweening					= true;
		 
		if( LoopSound != null )
		{
			LoopSound.volume = Volume;
			LoopSound.pitch = Pitch;
			LoopSound.Play();
		}
	}
	
	private void StopTween()
	{
		if( !tweening )
		{
			return;
		}
		
		tweening = false;

		if( LoopSound != null )
		{
			LoopSound.Stop();
		}

		// The complete sound is played through NGUITools at the configured volume and pitch.
		if( CompleteSound )
		{
			NGUITools.PlaySound( CompleteSound, Volume, Pitch );
		}

		if( Finished != null )
		{
			Finished( this, System.EventArgs.Empty );
		}
	}
	
	#endregion

	#region Getters/Setters
	/// <summary>
	/// Float properties are written here directly, with the cache updated first. Int properties are
	/// only rounded and returned, and the caller writes them. NaN means no property of either type
	/// exists at the path.
	/// </summary>
	private float GetRoundedValue( string path, float newValue, bool ceilInt )
	{
		NguiDataContext context = GetContext( path );
		EZData.Property<float> p1 = context.FindProperty<float>( path, this);
		
		if( p1 != null)
		{
			// The cache is updated first, so OnDestChange does not take this write for a jump.
			destValue = newValue;
			p1.SetValue( newValue );
			return newValue;
		}
		
		EZData.Property<int> p2 = context.FindProperty<int>( path, this);
		
		if( p2 != null)
		{
			if( ceilInt )
			{
				return Mathf.Ceil( newValue );
			}
			return Mathf.Floor( newValue );
		}
		
		return float.NaN;
	}
	
	private void SetValue( string path, float newValue )
	{
		NguiDataContext context = GetContext( path );
		EZData.Property<int> p2 = context.FindProperty<int>( path, this);
		
		if( p2 != null)
		{
			// The value is truncated toward zero, so a non-integral value such as 7.9 is stored as
			// 7. Values from GetRoundedValue are already whole.
			p2.SetValue( (int)newValue );
		}
		
		EZData.Property<float> p1 = context.FindProperty<float>( path, this);
		
		if( p1 != null)
		{
			p1.SetValue( newValue );
		}
	}
	
	private void SetFlag( string path, bool oldValue, bool newValue )
	{
		NguiDataContext context = GetContext( path );
		EZData.Property<bool> p = context.FindProperty<bool>( path, this);
		
		if( p != null )
		{
			p.SetValue( newValue );
		}
	}
	
	private float GetValue( string path )
	{
		NguiDataContext context = GetContext( path );
		// The int property is looked up before the float one, so an int property wins if both
		// could match.
		EZData.Property<int> p2 = context.FindProperty<int>( path, this);
		
		if( p2 != null)
		{
			return p2.GetValue();
		}
		
		EZData.Property<float> p1 = context.FindProperty<float>( path, this);
		
		if( p1 != null)
		{
			return p1.GetValue();
		}
		
		return float.NaN;
	}
	
	private float GetPreviousValue( string path )
	{
		NguiDataContext context = GetContext( path );
		EZData.Property<int> p2 = context.FindProperty<int>( path, this);
		
		if( p2 != null)
		{
			return p2.GetPreviousValue();
		}
		
		EZData.Property<float> p1 = context.FindProperty<float>( path, this);
		
		if( p1 != null)
		{
			return p1.GetPreviousValue();
		}
		
		return float.NaN;
	}
	
	#endregion
	
	#region Utilities
	
	private NguiDataContext GetContext( string path )
	{
		NguiDataContext context = null;
		
		// Contexts are cached per path depth. A null lookup is not stored, so it is retried on the
		// next call.
		if( _contexts.TryGetValue( NguiUtils.GetPathDepth( path ), out context) )
		{
			return context;
		}
		
		int depth			= NguiUtils.GetPathDepth( path );
		context 			= NguiUtils.FindRootContext( gameObject, depth );
		
		if( context != null )
		{
			_contexts.Add( depth, context );
		}
		
		return context;
	}
	
	#endregion	
}
