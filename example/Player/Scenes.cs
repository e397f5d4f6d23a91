/*
 * Builds every scene from code, creating the game objects, components and serialised settings that
 * scene files would otherwise hold. Register ties the preloader, the menu and each level named in
 * the Content resource to a builder, and the engine runs that builder when it loads the scene.
 * Each builder first calls Managers, then wires views to models the same way. Each view is an
 * object named after the view with an NGUI root context, and a separate model object holds a view
 * model whose Model and View it links. The console host finds views by those same names. Sounds,
 * materials and prefabs are blank, named placeholders.
 */
using System;
using AndroidDeviceDetection;
using Quality;
using UnityEngine;
using Valtatro.Golf.GUI.Menu;

/// <summary>
/// The scenes the engine would load: each builder creates the objects, components and serialised
/// values its scene holds. Sounds, materials and art are blank placeholders.
/// </summary>
public static class Scenes
{
	/// <summary>The backend's address: the config document is at ServerUrl + "config".</summary>
	public static string ServerUrl = "http://127.0.0.1:8080/";

	public static void Register()
	{
		Engine.RegisterScene("Preloader", Preloader);
		Engine.RegisterScene(LevelManager.MenuScene, StartMenu);
		TextAsset content = (TextAsset)Resources.Load("Content");
		// Each entry in the Content resource's "Levels" array registers its "Scene" name, and
		// every level is built by the same Level builder.
		foreach (LitJson.JsonData level in LitJson.JsonMapper.ToObject(content.text)["Levels"])
		{
			Engine.RegisterScene((string)level["Scene"], Level);
		}
	}

	public static void Preloader()
	{
		Managers();
		// The view name must match the one the host looks up.
		GameObject view = View("Preloader");
		GameObject model = new GameObject("PreloaderModel");
		PreloaderViewModel viewModel = model.AddComponent<PreloaderViewModel>();
		viewModel.Model = model.AddComponent<PreloaderModel>();
		viewModel.View = view.GetComponent<NguiRootContext>();
	}

	public static void StartMenu()
	{
		Managers();
		new GameObject("TitleScreen").AddComponent<TitleScreenController>();

		GameObject menuView = View("Menu");
		GameObject menu = new GameObject("MenuModel");
		MenuViewModel menuViewModel = menu.AddComponent<MenuViewModel>();
		menuViewModel.Model = menu.AddComponent<MenuModel>();
		menuViewModel.View = menuView.GetComponent<NguiRootContext>();
		menuViewModel.NavSound = Clip("nav");
		menuViewModel.NavGalaxySound = Clip("nav-galaxy");
		menuViewModel.NavBackSound = Clip("nav-back");
		menuViewModel.LevelPlaySound = Clip("level-play");
		// Each flag plays a clip while the value of the same name is true and, when the clip ends,
		// runs the command with "Complete" appended, such as "NextLevelStartComplete".
		foreach (string flag in new[] { "NextLevelStart", "NextGalaxyStart", "NextGalaxyEnd", "NextLevelEnd" })
		{
			Animated(menuView, flag, flag, flag + "Complete");
		}
		// The group ids 0 and 1 keep the two draggable lists' selections apart.
		List(menuView, "GalaxyMenu.Galaxies", 0);
		List(menuView, "LevelMenu.Levels", 1);

		GameObject accountView = View("Account");
		GameObject account = new GameObject("AccountModel");
		SmallWorldsViewModel accountViewModel = account.AddComponent<SmallWorldsViewModel>();
		accountViewModel.Model = account.AddComponent<SmallWorldsModel>();
		accountViewModel.Model.AvatarThumbMaterial = Material("avatar");
		accountViewModel.View = accountView.GetComponent<NguiRootContext>();
	}

	/// <summary>
	/// One level: a small planet with the ball on top, the launchpad a quarter turn away, pickups,
	/// a boost pad, a gate and a spike pad on the way, and the HUD, pause and level-complete views.
	/// </summary>
	public static void Level()
	{
		// Managers comes first, so a LevelManager exists when GameManager reads the current
		// level's allowed time in Awake.
		Managers();
		new GameObject("Planet").transform.localScale = Vector3.one * 2;

		// The ball starts at (0, 1, 0) on top of the planet, so (0, 0, 1) is a quarter turn round
		// it.
		GameObject launchpad = Trigger("Launchpad", new Vector3(0, 0, 1));
		// GameManager subscribes in Start to this component's Activated event, so the component
		// must be on the launchpad first.
		launchpad.AddComponent<TriggerZoneEffect>();
		new GameObject("GameManager").AddComponent<GameManager>().Launchpad = launchpad.transform;

		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		// The camera sits above the planet looking straight down, with forward as screen-up.
		camera.transform.position = new Vector3(0, 9, 0);
		camera.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
		camera.AddComponent<Camera>();
		OrbitalCameraController orbit = camera.AddComponent<OrbitalCameraController>();
		// The start distance of 8 lies within the allowed range of 5 to 12.
		orbit.Distance = 8;
		orbit.MinDistance = 5;
		orbit.MaxDistance = 12;

		Player();

		// Each pickup is a trigger box carrying a type and amount: 1 crystal, 10 coins or 5 time
		// units.
		Pickup(Trigger("Crystal", new Vector3(0.7f, 0.7f, 0)), global::Pickup.PickupType.Crystal, 1);
		Pickup(Trigger("Coins", new Vector3(-0.7f, 0.7f, 0)), global::Pickup.PickupType.Coins, 10);
		Pickup(Trigger("Clock", new Vector3(0, 0.7f, -0.7f)), global::Pickup.PickupType.Time, 5);

		SpeedBoostPadEffect boost = Trigger("BoostPad", new Vector3(0, 0.9f, 0.4f)).AddComponent<SpeedBoostPadEffect>();
		boost.SpeedAdded = 2;

		GameObject gate = new GameObject("Gate");
		gate.transform.position = new Vector3(0, 0.7f, 0.7f);
		gate.AddComponent<AudioSource>();
		PopupGateEffect popup = gate.AddComponent<PopupGateEffect>();
		// The door is a child, so it moves with the gate.
		popup.Gate = Child(gate, "Door");
		popup.OpenSound = Clip("gate-open");
		popup.CloseSound = Clip("gate-close");

		GameObject spikes = Trigger("SpikePad", new Vector3(0.4f, 0.9f, 0));
		spikes.AddComponent<AudioSource>();
		SpikePadEffect spikePad = spikes.AddComponent<SpikePadEffect>();
		spikePad.Gate = Child(spikes, "Spikes");
		// The stun effect is an inactive prefab with pool and damage components.
		spikePad.StunEffect = Prefab("SpikeStun", typeof(PoolObject), typeof(PlayerDamageEffect));

		Hud();

		GameObject pausedView = View("Paused");
		GameObject paused = new GameObject("PausedModel");
		PausedViewModel pausedViewModel = paused.AddComponent<PausedViewModel>();
		pausedViewModel.Model = paused.AddComponent<PausedModel>();
		pausedViewModel.View = pausedView.GetComponent<NguiRootContext>();

		GameObject completeView = View("LevelComplete");
		// These two tweens have no flag path, unlike the HUD countdown.
		Tween(completeView, "TMinus", "TMinusTweened", null);
		Tween(completeView, "TotalCrystals", "TotalCrystalsTweened", null);
		GameObject crystalList = Child(completeView, "CrystalList");
		GameObject slot = Prefab("Slot");
		crystalList.AddComponent<NguiListItemTemplate>().Template = slot;
		crystalList.AddComponent<NguiItemsSourceBinding>().Path = "CrystalList";
		// A slot's crystal animates while the item's ".Visible" is true and runs
		// "CrystalDisplayed" when its one-second clip ends.
		GameObject crystal = Animated(slot, "Crystal", ".Visible", "CrystalDisplayed");
		crystal.animation.clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "PlaySound" });
		// Both events fire half way through the clip, before the AnimationComplete event at 1 s.
		crystal.animation.clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "PlayFirework" });
		CrystalAnimationEventHandler crystalEvents = crystal.AddComponent<CrystalAnimationEventHandler>();
		crystalEvents.Path = "SkipToEnd";
		crystalEvents.Sound = Clip("crystal");
		// Five pitches rising in steps of 0.1 from 1.0 to 1.4.
		crystalEvents.Pitches = new[] { 1f, 1.1f, 1.2f, 1.3f, 1.4f };
		crystalEvents.Firework = Child(crystal, "Firework").AddComponent<ParticleSystem>();
		crystalEvents.Firework.loop = false;
		crystalEvents.Firework.duration = 0.5f;
		crystalEvents.Firework.playOnAwake = false;
		// The firework is a non-looping 0.5 s burst that does not play on awake and is stopped
		// here, so it plays only when the animation event starts it.
		crystalEvents.Firework.Stop();
		GameObject complete = new GameObject("LevelCompleteModel");
		LevelCompleteViewModel completeViewModel = complete.AddComponent<LevelCompleteViewModel>();
		completeViewModel.Model = complete.AddComponent<LevelCompleteModel>();
		completeViewModel.View = completeView.GetComponent<NguiRootContext>();
	}

	/// <summary>The managers every scene holds; those kept across scenes drop their later copies.</summary>
	private static void Managers()
	{
		// Rebuilt in every scene. The kept managers drop their later copies, as ConfigManager's
		// Awake destroys any copy that is not the instance.
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<SaveManager>();
		managers.AddComponent<SettingsManager>();
		managers.AddComponent<AnalyticsManager>();
		managers.AddComponent<AdvertisingManagerInit>();
		managers.AddComponent<AdvertisingSoundManager>();
		managers.AddComponent<IabManager>();
		managers.AddComponent<ScreenOrientationController>();
		managers.AddComponent<FramerateQuality>();
		managers.AddComponent<ShaderQuality>();
		managers.AddComponent<TakeScreenshot>();
		AndroidDeviceDetector detector = managers.AddComponent<AndroidDeviceDetector>();
		detector.DeviceList = (TextAsset)Resources.Load("DeviceList");
		detector.GPUList = (TextAsset)Resources.Load("GPUList");
		// The thresholds rise from 10 to 80, one per quality level from fast to fantastic.
		detector.FastThreshold = 10;
		detector.SimpleThreshold = 20;
		detector.GoodThreshold = 40;
		detector.BeautifulThreshold = 60;
		detector.FantasticThreshold = 80;
		managers.AddComponent<QualityManager>();

		// With ServerUrl ending in "/", this is "config" under the server.
		new GameObject("ConfigManager").AddComponent<ConfigManager>().Url = ServerUrl + "config";
		new GameObject("LevelManager").AddComponent<LevelManager>();
		new GameObject("SmallWorldsSession").AddComponent<SmallWorldsSession>();
		new GameObject("SmallWorldsManager").AddComponent<SmallWorldsManager>();

		GameObject uiCamera = new GameObject("UICamera");
		// An orthographic camera for the 2D interface.
		uiCamera.AddComponent<Camera>().orthographic = true;
		uiCamera.AddComponent<UICamera>();
	}

	/// <summary>The ball with its suit parts and aim indicator.</summary>
	private static void Player()
	{
		GameObject player = new GameObject("Player");
		// The tag lets the host's touch command find the ball with FindWithTag.
		player.tag = "Player";
		player.transform.position = new Vector3(0, 1, 0);
		// The drag of 2 slows a rolling ball.
		player.AddComponent<Rigidbody>().drag = 2;
		player.AddComponent<SphereCollider>().radius = 0.1f;
		player.AddComponent<AudioSource>();
		player.AddComponent<PlayerState>();
		PlayerController controller = player.AddComponent<PlayerController>();
		PlayerImpacts impacts = player.AddComponent<PlayerImpacts>();
		impacts.Sounds = new[] { Clip("impact") };

		GameObject model = Child(player, "Model");
		model.AddComponent<Animator>();
		model.AddComponent<MeshRenderer>().sharedMaterial = Material("suit");
		PlayerSuitMaterial suitMaterial = model.AddComponent<PlayerSuitMaterial>();
		// Five suit materials, each named "suit" plus its index, so from "suit0" to "suit4".
		suitMaterial.SuitMaterials = new Material[5];
		for (int i = 0; i < 5; i++)
		{
			suitMaterial.SuitMaterials[i] = Material("suit" + i);
		}
		impacts.PlayerModel = model;

		GameObject suits = Child(player, "Suits");
		PlayerSuitSelector selector = suits.AddComponent<PlayerSuitSelector>();
		// Five suit objects, "Suit0" to "Suit4", as children of Suits.
		selector.SuitOptions = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			selector.SuitOptions[i] = Child(suits, "Suit" + i);
		}
		GameObject suitSound = Child(player, "SuitSound");
		suitSound.AddComponent<AudioSource>();
		suitSound.AddComponent<PlayerSuitController>();

		GameObject shield = Child(player, "Shield");
		shield.AddComponent<ParticleSystem>();
		// Five colours, like the five suit materials and options.
		shield.AddComponent<PlayerShieldColor>().Colors = new[] { Color.black, Color.white, Color.white, Color.white, Color.white };
		PlayerShieldController shieldController = shield.AddComponent<PlayerShieldController>();
		shieldController.SuitRenderer = Child(shield, "ShieldModel").AddComponent<MeshRenderer>();
		shieldController.ShieldedMaterial = Material("shielded");
		shieldController.UnshieldedMaterial = Material("unshielded");
		shieldController.DeactivationEffect = Effect("ShieldBreak");
		// The shield-break effect is flagged as pooled.
		shieldController.DeactivationEffect.GetComponent<EffectCleanup>().Pooled = true;

		GameObject aim = Child(player, "Aim");
		aim.AddComponent<MeshRenderer>().sharedMaterial = Material("aim");
		aim.AddComponent<ParticleSystem>();
		aim.AddComponent<PlayerAim>().SuitColors = new[] { Color.white, Color.white, Color.white, Color.white, Color.white };
		Child(aim, "Arrow").AddComponent<MeshRenderer>().sharedMaterial = Material("arrow");

		controller.PlayerModel = model;
		controller.Trail = Child(player, "Trail");
		controller.Shadow = Child(player, "Shadow");
		controller.AimIndicator = aim.GetComponent<PlayerAim>();
		controller.ShotEffect = Effect("ShotEffect");
		controller.StopEffect = Effect("StopEffect");
		controller.AllowEmergencyStops = true;
		controller.IdleSounds = new[] { Clip("idle") };
		// One threshold for the one idle sound.
		controller.IdleSoundThresholds = new[] { 0.5f };
		controller.VictorySounds = new[] { Clip("victory") };
		controller.OutOfTimeSounds = new[] { Clip("out-of-time") };
	}

	/// <summary>The HUD with its tweened score and countdown, and the crystal and time spell effects.</summary>
	private static void Hud()
	{
		GameObject view = View("Hud");
		view.AddComponent<UIRoot>();
		Tween(view, "Score", "ScoreTweened", null);
		// Only the countdown tween reports through a flag path, "TMinusTweening", that it is
		// running.
		Tween(view, "TMinus", "TMinusTweened", "TMinusTweening");

		GameObject crystalSpell = Child(view, "CrystalSpell");
		CrystalSpellController crystals = crystalSpell.AddComponent<CrystalSpellController>();
		crystals.CrystalTable = Child(view, "CrystalTable").AddComponent<UITable>();
		// Five empty slots, "Slot0" to "Slot4", under the crystal table.
		for (int i = 0; i < 5; i++)
		{
			Child(crystals.CrystalTable.gameObject, "Slot" + i);
		}
		crystals.Effect = SpellEffect("CrystalSpellEffect", typeof(CrystalSpellEffect));

		GameObject timeSpell = Child(view, "TimeSpell");
		TimeSpellController time = timeSpell.AddComponent<TimeSpellController>();
		time.TMinusTransform = Child(view, "TMinus").transform;
		time.Effect = SpellEffect("TimeSpellEffect", typeof(TimeSpellEffect));

		GameObject model = new GameObject("HudModel");
		HudViewModel viewModel = model.AddComponent<HudViewModel>();
		viewModel.Model = model.AddComponent<HudModel>();
		viewModel.View = view.GetComponent<NguiRootContext>();
	}

	/// <summary>A spell effect prefab whose tweens call TweenFinished when they end.</summary>
	private static GameObject SpellEffect(string name, Type effect)
	{
		GameObject prefab = Prefab(name, typeof(UIWidget), typeof(TweenPosition), typeof(TweenAlpha), typeof(TweenScale), effect);
		TweenPosition position = prefab.GetComponent<TweenPosition>();
		// The position tween calls TweenFinished on the prefab itself when it ends.
		position.eventReceiver = prefab;
		position.callWhenFinished = "TweenFinished";
		return prefab;
	}

	/// <summary>A child whose one-second clip plays while the value at flag is true and ends by running the command.</summary>
	private static GameObject Animated(GameObject parent, string name, string flag, string command)
	{
		GameObject animated = Child(parent, name);
		Animation animation = animated.AddComponent<Animation>();
		// The clip lasts one second, and its single event fires at the end to signal completion.
		animation.clip = new AnimationClip { name = name, length = 1 };
		animation.clip.AddEvent(new AnimationEvent { time = 1, functionName = "AnimationComplete" });
		AnimationEnabledBinding enabled = animated.AddComponent<AnimationEnabledBinding>();
		// The animation plays while the value at this path is true.
		enabled.Path = flag;
		enabled.animation = animation;
		animated.AddComponent<AnimationCompleteEventBinding>().Path = command;
		return animated;
	}

	/// <summary>The items of the collection at path in a row, with a camera that centres the selected one.</summary>
	private static void List(GameObject view, string path, int group)
	{
		GameObject camera = Child(view, path + " Camera");
		camera.AddComponent<Camera>().orthographic = true;
		// The list camera is orthographic and sits back at z = -10 to look at the row.
		camera.transform.position = new Vector3(0, 0, -10);
		GameObject list = Child(view, path);
		// Items are spaced 0.25 apart horizontally.
		list.AddComponent<UITable>().padding = new Vector2(0.25f, 0);
		NguiListItemTemplate template = list.AddComponent<NguiListItemTemplate>();
		template.DraggableCamera = camera.AddComponent<UIDraggableCamera>();
		template.Template = Prefab(path + " Item", typeof(BoxCollider), typeof(DraggableCameraSelectionBinding));
		// The selection path is the list path with a leading ".", such as ".GalaxyMenu.Galaxies".
		template.Template.GetComponent<DraggableCameraSelectionBinding>().Path = "." + path;
		template.Template.GetComponent<DraggableCameraSelectionBinding>().GroupId = group;
		list.AddComponent<NguiItemsSourceBinding>().Path = path;
	}

	private static GameObject View(string name)
	{
		GameObject view = new GameObject(name);
		view.AddComponent<NguiRootContext>();
		return view;
	}

	private static void Tween(GameObject view, string source, string dest, string flag)
	{
		NumericTweenBinding binding = Child(view, dest).AddComponent<NumericTweenBinding>();
		binding.SourcePath = source;
		binding.DestPath = dest;
		binding.FlagPath = flag;
		// Every tween runs for one second.
		binding.Duration = 1;
	}

	private static GameObject Trigger(string name, Vector3 position)
	{
		GameObject trigger = new GameObject(name);
		trigger.transform.position = position;
		// A trigger collider reports overlaps without blocking the ball.
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		return trigger;
	}

	private static void Pickup(GameObject pickup, Pickup.PickupType type, int value)
	{
		Pickup component = pickup.AddComponent<Pickup>();
		component.Type = type;
		component.Value = value;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		// Passing false keeps the child's local position, so it starts at the parent's origin.
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	/// <summary>An inactive template that PoolManager copies.</summary>
	private static GameObject Prefab(string name, params Type[] components)
	{
		GameObject prefab = new GameObject(name, components);
		// Inactive, so the template never runs itself; only its copies do.
		prefab.SetActive(false);
		return prefab;
	}

	/// <summary>A particle burst that does not loop, which EffectCleanup removes once it is over.</summary>
	private static GameObject Effect(string name)
	{
		GameObject prefab = Prefab(name, typeof(ParticleSystem), typeof(EffectCleanup));
		prefab.particleSystem.loop = false;
		prefab.particleSystem.duration = 0.5f;
		// Emission lasts 0.5 s and each particle lives 1 s, so a burst is over after about 1.5 s.
		prefab.particleSystem.startLifetime = 1;
		return prefab;
	}

	private static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	private static Material Material(string name)
	{
		// Every placeholder material uses the Diffuse shader and differs only by name.
		return new Material(Shader.Find("Diffuse")) { name = name };
	}
}
