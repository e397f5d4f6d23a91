/*
 * Tests the data binding components against a hand-built View context instead of a loaded scene.
 * Child creates a root with NguiRootContext set to view on first use and parents every new object
 * under it. Because of that, Path strings such as "Flag", "Go" or "Items" resolve against view.
 * Setup runs inside Engine.Build, and a short Engine.Step lets the bindings attach before anything
 * changes. Each test then changes view's properties or calls component methods, and checks the
 * Unity components the bindings drive over engine time.
 */
using EZData;
using UnityEngine;
using Xunit;

public class BindingTests : World
{
	/// <summary>
	/// List item context. Each value has a private Property, a Property accessor and a plain
	/// property, the same pattern as View, so bindings can reach it by name.
	/// </summary>
	public class Item : Context
	{
		private readonly Property<string> _privateNameProperty = new Property<string>();
		public Property<string> NameProperty { get { return _privateNameProperty; } }
		public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

		private readonly Property<bool> _privateSkipToEndProperty = new Property<bool>();
		public Property<bool> SkipToEndProperty { get { return _privateSkipToEndProperty; } }
		public bool SkipToEnd { get { return SkipToEndProperty.GetValue(); } set { SkipToEndProperty.SetValue(value); } }
	}

	/// <summary>
	/// Context shared by every binding in a test. Score is the tween source and ScoreTweened,
	/// ScoreShown and Tweening receive the tween's output. Go counts command calls in Commands.
	/// </summary>
	public class View : Context
	{
		private readonly Property<bool> _privateFlagProperty = new Property<bool>();
		public Property<bool> FlagProperty { get { return _privateFlagProperty; } }
		public bool Flag { get { return FlagProperty.GetValue(); } set { FlagProperty.SetValue(value); } }

		private readonly Property<int> _privateScoreProperty = new Property<int>();
		public Property<int> ScoreProperty { get { return _privateScoreProperty; } }
		public int Score { get { return ScoreProperty.GetValue(); } set { ScoreProperty.SetValue(value); } }

		private readonly Property<int> _privateScoreTweenedProperty = new Property<int>();
		public Property<int> ScoreTweenedProperty { get { return _privateScoreTweenedProperty; } }
		public int ScoreTweened { get { return ScoreTweenedProperty.GetValue(); } set { ScoreTweenedProperty.SetValue(value); } }

		private readonly Property<float> _privateScoreShownProperty = new Property<float>();
		public Property<float> ScoreShownProperty { get { return _privateScoreShownProperty; } }
		public float ScoreShown { get { return ScoreShownProperty.GetValue(); } set { ScoreShownProperty.SetValue(value); } }

		private readonly Property<bool> _privateTweeningProperty = new Property<bool>();
		public Property<bool> TweeningProperty { get { return _privateTweeningProperty; } }
		public bool Tweening { get { return TweeningProperty.GetValue(); } set { TweeningProperty.SetValue(value); } }

		private readonly Collection<Item> _privateItems = new Collection<Item>(true);
		public Collection<Item> Items { get { return _privateItems; } }

		/// <summary>
		/// Public counter raised by Go, so tests can count how often command bindings with Path
		/// "Go" fire.
		/// </summary>
		public int Commands;

		public void Go()
		{
			Commands++;
		}
	}

	/// <summary>
	/// One view per test instance, which every child made by Child binds to.
	/// </summary>
	private readonly View view = new View();
	private GameObject root;

	/// <summary>A view root holding the test context; its children bind to it.</summary>
	private GameObject Child(string name, params System.Type[] components)
	{
		// The root is created on the first call only, so all children in a test share one context.
		if (root == null)
		{
			root = Make("View", typeof(NguiRootContext));
			root.GetComponent<NguiRootContext>().SetContext(view);
		}
		GameObject child = new GameObject(name, components);
		child.transform.parent = root.transform;
		return child;
	}

	[Fact]
	public void BooleanBindingsFollowTheirValue()
	{
		GameObject target = null;
		ActiveBinding active = null;
		Engine.Build(() =>
		{
			target = Child("Target");
			active = Child("Active", typeof(ActiveBinding)).GetComponent<ActiveBinding>();
			active.Path = "Flag";
			active.Target = target;
			// With a 0.5 second delay, the target stays active for a while after Flag turns false;
			// the end of the test waits 0.6 seconds to see it turn off.
			active.Delay = 0.5f;
			GameObject widgets = Child("Alpha", typeof(AlphaBooleanBinding), typeof(UIWidget));
			widgets.GetComponent<AlphaBooleanBinding>().Path = "Flag";
			// On and Off are the widget alpha values used when Flag is true and when it is false.
			widgets.GetComponent<AlphaBooleanBinding>().On = 1;
			widgets.GetComponent<AlphaBooleanBinding>().Off = 0.2f;
			GameObject animated = Child("Animated", typeof(Animation), typeof(AnimationEnabledBinding));
			animated.GetComponent<AnimationEnabledBinding>().animation = animated.GetComponent<Animation>();
			animated.GetComponent<AnimationEnabledBinding>().Path = "Flag";
			GameObject box = Child("Box", typeof(BoxCollider), typeof(BoxColliderEnabledBinding));
			box.GetComponent<BoxColliderEnabledBinding>().Path = "Flag";
			GameObject drag = Child("Drag", typeof(UIDragCamera), typeof(DragCameraEnabledBinding));
			drag.GetComponent<DragCameraEnabledBinding>().Path = "Flag";
			GameObject particles = Child("Particles", typeof(ParticleSystem), typeof(MeshRenderer), typeof(ParticleSystemEnabledBinding));
			particles.GetComponent<ParticleSystemEnabledBinding>().Path = "Flag";
		});
		// Flag starts false, so after 0.6 seconds every bound component is in its off state,
		// including the delayed target.
		Engine.Run(0.6f);

		Assert.False(target.activeSelf);
		Assert.Equal(0.2f, GameObject.Find("Alpha").GetComponent<UIWidget>().alpha);
		// BoxColliderEnabledBinding shows the off state as a zero size and the on state as a size
		// of one.
		Assert.Equal(Vector3.zero, GameObject.Find("Box").GetComponent<BoxCollider>().size);
		Assert.False(GameObject.Find("Drag").GetComponent<UIDragCamera>().enabled);
		Assert.False(GameObject.Find("Particles").GetComponent<ParticleSystem>().enableEmission);

		// These changes take effect at once without stepping; only the delayed deactivation needs
		// engine time.
		view.Flag = true;

		Assert.True(target.activeSelf);
		Assert.Equal(1f, GameObject.Find("Alpha").GetComponent<UIWidget>().alpha);
		Assert.True(GameObject.Find("Animated").GetComponent<Animation>().isPlaying);
		Assert.Equal(Vector3.one, GameObject.Find("Box").GetComponent<BoxCollider>().size);
		Assert.True(GameObject.Find("Drag").GetComponent<UIDragCamera>().enabled);
		Assert.True(GameObject.Find("Particles").GetComponent<MeshRenderer>().enabled);

		view.Flag = false;
		Assert.True(target.activeSelf);
		Assert.False(GameObject.Find("Animated").GetComponent<Animation>().isPlaying);
		Engine.Run(0.6f);
		Assert.False(target.activeSelf);
	}

	[Fact]
	public void NumericTweenMovesTheShownValueToTheNewOne()
	{
		NumericTweenBinding tween = null;
		Engine.Build(() =>
		{
			tween = Child("Tween", typeof(NumericTweenBinding)).GetComponent<NumericTweenBinding>();
			tween.SourcePath = "Score";
			// The first tween writes int values to ScoreTweened and holds Tweening true while it
			// runs. The second writes float values to ScoreShown and has no flag.
			tween.DestPath = "ScoreTweened";
			tween.FlagPath = "Tweening";
			tween.Duration = 1;
			NumericTweenBinding shown = Child("Shown", typeof(NumericTweenBinding)).GetComponent<NumericTweenBinding>();
			shown.SourcePath = "Score";
			shown.DestPath = "ScoreShown";
			shown.Duration = 1;
		});
		// One step lets the bindings pick up the starting Score before it changes, so the tweens
		// start from zero.
		Engine.Step(0.03f);
		bool finished = false;
		tween.Finished += (sender, e) => finished = true;

		view.Score = 100;
		Engine.Run(0.5f);

		Assert.True(view.Tweening);
		// Halfway through a one-second tween from 0 to 100, both outputs lie between 30 and 70.
		// After 1.2 seconds in total they reach 100, Tweening is cleared and Finished has fired.
		Assert.InRange(view.ScoreTweened, 30, 70);
		Assert.InRange(view.ScoreShown, 30, 70);

		Engine.Run(0.7f);

		Assert.Equal(100, view.ScoreTweened);
		Assert.Equal(100f, view.ScoreShown);
		Assert.False(view.Tweening);
		Assert.True(finished);
	}

	[Fact]
	public void CommandBindingsRunTheirCommandAfterTheDelay()
	{
		AnimationCompleteEventBinding animationComplete = null;
		OnTweenFinishedBinding tweenFinished = null;
		TweenScale tween = null;
		Engine.Build(() =>
		{
			animationComplete = Child("Animation", typeof(AnimationCompleteEventBinding)).GetComponent<AnimationCompleteEventBinding>();
			animationComplete.Path = "Go";
			// AnimationComplete calls Go after 0.5 seconds, while the 0.2 second scale tween calls
			// Go when it finishes. So after 0.3 seconds only the tween's call has happened, and
			// after 0.6 seconds both have.
			animationComplete.Delay = 0.5f;
			GameObject tweened = Child("Tweened", typeof(TweenScale), typeof(OnTweenFinishedBinding));
			tween = tweened.GetComponent<TweenScale>();
			tween.duration = 0.2f;
			tween.to = Vector3.one * 2;
			tweenFinished = tweened.GetComponent<OnTweenFinishedBinding>();
			tweenFinished.Path = "Go";
			tweenFinished.tween = tween;
		});
		Engine.Step(0.03f);

		animationComplete.AnimationComplete();
		Engine.Run(0.3f);

		Assert.Equal(1, view.Commands);
		Assert.Equal(Vector3.one * 2, tween.transform.localScale);

		Engine.Run(0.3f);

		Assert.Equal(2, view.Commands);
	}

	[Fact]
	public void AListItemInTheCameraSelectionIsSelectedAndScaled()
	{
		GameObject list = null;
		UIDraggableCamera camera = null;
		Engine.Build(() =>
		{
			Make("Orientation", typeof(ScreenOrientationController));
			GameObject cameraObject = new GameObject("ListCamera", typeof(Camera), typeof(UIDraggableCamera));
			cameraObject.GetComponent<Camera>().orthographic = true;
			cameraObject.GetComponent<Camera>().orthographicSize = 1;
			cameraObject.transform.position = new Vector3(0, 0, -10);
			camera = cameraObject.GetComponent<UIDraggableCamera>();
			list = Child("List", typeof(NguiListItemTemplate), typeof(NguiItemsSourceBinding));
			list.GetComponent<NguiItemsSourceBinding>().Path = "Items";
			NguiListItemTemplate template = list.GetComponent<NguiListItemTemplate>();
			template.DraggableCamera = camera;
			// The template is set inactive below. The list creates one child under list for each
			// item in Items.
			template.Template = new GameObject("Item", typeof(BoxCollider), typeof(DraggableCameraSelectionBinding), typeof(DraggableCameraScaleBinding));
			template.Template.GetComponent<DraggableCameraSelectionBinding>().Path = ".Items";
			template.Template.GetComponent<DraggableCameraScaleBinding>().MaxScale = Vector3.one * 2;
			template.Template.SetActive(false);
		});
		for (int i = 0; i < 3; i++)
		{
			// Three items give list three children, which are then placed 3 units apart on x.
			view.Items.Add(new Item { Name = "item" + i });
		}
		Engine.Step(0.03f);
		Transform[] items = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			items[i] = list.transform.GetChild(i);
			items[i].position = new Vector3(i * 3, 0, 0);
		}
		Engine.Step(0.03f);

		view.Items.SelectItem(2);
		Engine.Run(2);

		// Selecting item 2 moves the camera to that item's x of 6 and scales it up to MaxScale 2,
		// while item 0 stays at 1. Values are compared to one decimal place.
		Assert.Equal(6f, camera.transform.position.x, 1);
		Assert.Equal(2f, items[2].localScale.x, 1);
		Assert.Equal(1f, items[0].localScale.x, 1);
		Assert.Empty(Engine.Exceptions);

		// Moving the camera to x 3, over item 1, makes the selection follow it to index 1.
		camera.transform.position = new Vector3(3, 0, -10);
		Engine.Run(0.1f);

		Assert.Equal(1, view.Items.SelectedIndex);
	}

	[Fact]
	public void CrystalEventsPlayTheirSoundUnlessSkipped()
	{
		CrystalAnimationEventHandler handler = null;
		GameObject item = null;
		Engine.Build(() =>
		{
			item = Child("Item", typeof(NguiItemDataContext));
			GameObject crystal = new GameObject("Crystal", typeof(CrystalAnimationEventHandler));
			crystal.transform.parent = item.transform;
			handler = crystal.GetComponent<CrystalAnimationEventHandler>();
			handler.Path = "Name";
			handler.Sound = new AudioClip();
			handler.Pitches = new[] { 1f, 1.5f };
			handler.Firework = new GameObject("Firework", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		});
		view.Items.Add(new Item());
		view.Items.Add(new Item());
		// SetItem gives the crystal's parent the second item in Items as its data context.
		item.GetComponent<NguiItemDataContext>().SetItem(view.Items, 1);
		Engine.Step(0.03f);

		handler.PlaySound();
		AudioSource sound = GameObject.Find("NGUI Sound").GetComponent<AudioSource>();
		// With item index 1, the sound plays at Pitches[1], which is 1.5.
		Assert.Equal(1.5f, sound.pitch);

		sound.pitch = 1;
		view.Items.GetItem(1).SkipToEnd = true;
		handler.PlaySound();
		// With SkipToEnd set on the item, PlaySound leaves the pitch that was reset to 1.
		Assert.Equal(1f, sound.pitch);

		handler.Firework.Stop();
		handler.PlayFirework();
		Assert.True(handler.Firework.isPlaying);
	}

	[Fact]
	public void ButtonsShowPressesAndFilterRepeatedClicks()
	{
		GameObject button = null;
		Engine.Build(() =>
		{
			button = Make("Button", typeof(ButtonPressSprite), typeof(ButtonClickSpamFilter));
			button.GetComponent<ButtonPressSprite>().Sprite = Make("Sprite", typeof(UISprite)).GetComponent<UISprite>();
			Make("UICamera", typeof(UICamera));
		});
		Engine.Step(0.03f);

		button.GetComponent<ButtonPressSprite>().OnPress(true);
		Engine.Step(0.03f);
		Assert.True(button.GetComponent<ButtonPressSprite>().Sprite.enabled);

		button.GetComponent<ButtonClickSpamFilter>().OnClick();
		// A click turns off touch on UICamera's event handler. Touch is back on after 1.1 seconds,
		// while mouse input stays off.
		Assert.False(UICamera.eventHandler.useTouch);
		Engine.Run(1.1f);
		Assert.True(UICamera.eventHandler.useTouch);
		Assert.False(UICamera.eventHandler.useMouse);
	}

	[Fact]
	public void PaddingFollowsTheEdgeOfItsWidgets()
	{
		Padding padding = null;
		Engine.Build(() =>
		{
			GameObject widgets = Make("Widgets");
			GameObject widget = Make("Widget", typeof(UIWidget));
			widget.transform.parent = widgets.transform;
			widget.transform.localScale = new Vector3(4, 1, 1);
			padding = Make("Padding", typeof(Padding)).GetComponent<Padding>();
			padding.RootForBounds = widgets.transform;
			padding.Direction = Padding.PaddingDirection.Right;
			padding.UpdateRate = 1;
		});
		Engine.Step(0.03f);

		// The widget is scaled to 4 units wide around the origin, so its right edge is at x 2, and
		// padding facing Right moves there.
		Assert.Equal(2f, padding.transform.position.x);
	}
}
