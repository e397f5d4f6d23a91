/*
 * Exercises the player's suit, sound and visual effect components, mostly inside Level1 after the
 * preloader has set the chosen suit. Level unlocks everything first so any suit id can be worn,
 * then loads the level and lets half a second pass. Standalone components are built inside
 * Engine.Build with their fields filled in. The tests then run the engine for spans matched to the
 * delays and durations they set. Some tests lean on shared state: the pool manager reuses objects
 * and PlayerSpeech keeps a static timeout.
 */
using UnityEngine;
using Xunit;

public class PlayerEffectTests : World
{
	/// <summary>
	/// Looked up again on each access, so it finds the player of the scene currently loaded.
	/// </summary>
	private PlayerController Player { get { return Find<PlayerController>(); } }

	private void Level(string suit)
	{
		Load("Preloader");
		Find<LevelManager>().UnlockEverything();
		Find<LevelManager>().WearSuit(suit);
		// The ball's idle sounds stay out of the tests that listen to its audio source.
		Engine.LoadScene("Level1");
		Player.IdleSoundProbability = 0;
		Engine.Run(0.5f);
	}

	[Fact]
	public void TheShieldBreaksWhenTheSuitSavesThePlayer()
	{
		Level("desert");
		GameObject shield = Player.transform.Find("Shield").gameObject;
		Assert.True(shield.activeSelf);
		// A damage hazard is placed in the scene; the desert suit absorbs the hit instead of the
		// game failing.
		GameObject hazard = new GameObject("Hazard", typeof(PlayerDamageEffect));

		Engine.Step(0.03f);

		// Lives drop to zero, yet the game is not failed, the shield turns off, the suit material
		// becomes unshielded and a ShieldBreak effect is spawned.
		Assert.Equal(0, Player.Lives);
		Assert.False(Find<GameManager>().Game.Failed);
		Assert.False(shield.activeSelf);
		Assert.Equal("unshielded", shield.GetComponent<PlayerShieldController>().SuitRenderer.sharedMaterial.name);
		Assert.NotNull(GameObject.Find("ShieldBreak(Clone)"));
	}

	[Fact]
	public void SuitPartsFollowTheWornSuit()
	{
		Level("water");
		// The water suit maps to material suit2 and to child 2 of Suits, while child 0 is turned
		// off.
		Engine.Run(1.1f);

		Assert.Equal("suit2", GameObject.Find("Model").renderer.sharedMaterial.name);
		Assert.True(GameObject.Find("Suits").transform.GetChild(2).gameObject.activeSelf);
		Assert.False(GameObject.Find("Suits").transform.GetChild(0).gameObject.activeSelf);
		Assert.True(Player.transform.Find("Shield").gameObject.activeSelf);

		// Reloading with the default suit shows that this suit has no shield.
		Load("Preloader");
		Find<LevelManager>().WearSuit("default");
		Load("Level1");
		Assert.False(Player.transform.Find("Shield").gameObject.activeSelf);
	}

	[Fact]
	public void TheSuitSetsTheShotEffectAndRollVolume()
	{
		Level("default");
		PlayerSuitController suit = Find<PlayerSuitController>();
		suit.ShotEffect = new GameObject("SuitShot");
		suit.ShotEffect.SetActive(false);
		// Rolling at speed 2 should give the suit's audio a volume of 0.2, compared to two
		// decimals.
		Player.rigidbody.velocity = new Vector3(2, 0, 0);
		Engine.Step(0.03f);

		Assert.Same(suit.ShotEffect, Player.ShotEffect);
		Assert.Equal(0.2f, suit.audio.volume, 2);

		// Pausing silences the roll sound entirely.
		Find<GameManager>().Pause();
		Assert.Equal(0f, suit.audio.volume);

		// A looping sound is started so that Complete has something to stop; the game is resumed
		// and started first so that Complete follows a running game.
		suit.audio.loop = true;
		suit.audio.Play();
		Find<GameManager>().Resume();
		Find<GameManager>().StartGame();
		Find<GameManager>().Complete();
		Assert.False(suit.audio.isPlaying);
	}

	[Fact]
	public void TheStealthSuitFlickersUntilDetected()
	{
		PlayerStealthSuit stealth = null;
		Engine.Build(() =>
		{
			stealth = Make("Stealth", typeof(MeshRenderer), typeof(PlayerStealthSuit)).GetComponent<PlayerStealthSuit>();
			stealth.SuitRenderer = stealth.GetComponent<MeshRenderer>();
			// Materials made with a null shader are enough here, since only their identity and
			// colour are checked.
			stealth.StealthMaterial = new Material((Shader)null) { name = "stealth" };
			stealth.DetectedMaterial = new Material((Shader)null) { name = "detected" };
		});
		Engine.Step(0.03f);

		Assert.Same(stealth.StealthMaterial, stealth.SuitRenderer.sharedMaterial);
		// Undetected, the suit wears the stealth material with its alpha held between 0.25 and
		// 0.5.
		Assert.InRange(stealth.StealthMaterial.color.a, 0.25f, 0.5f);

		stealth.Detected = true;
		// Within a quarter second of detection the renderer switches to the detected material.
		Engine.Run(0.25f);

		Assert.Same(stealth.DetectedMaterial, stealth.SuitRenderer.sharedMaterial);
	}

	[Fact]
	public void ImpactsAndShotsMakeTheirSounds()
	{
		Level("default");
		PlayerImpacts impacts = Player.GetComponent<PlayerImpacts>();
		GameObject wall = Make("Wall", typeof(BoxCollider));

		// At speed 0.5 a wall hit plays nothing; at speed 10 it plays the first impact sound.
		Player.rigidbody.velocity = new Vector3(0.5f, 0, 0);
		impacts.OnCollisionEnter(new Collision(Player.gameObject, wall));
		Assert.Null(Player.audio.LastPlayed);

		Player.rigidbody.velocity = new Vector3(10, 0, 0);
		impacts.OnCollisionEnter(new Collision(Player.gameObject, wall));
		Assert.Same(impacts.Sounds[0], Player.audio.LastPlayed);

		AudioClip shot = new AudioClip();
		PlayerShotController shotSound = null;
		Engine.Build(() =>
		{
			shotSound = Make("Shot", typeof(AudioSource), typeof(PlayerShotController)).GetComponent<PlayerShotController>();
			shotSound.ShotSound = shot;
		});
		// Building the shot controller plays its shot sound straight away.
		Assert.Same(shot, shotSound.audio.LastPlayed);
	}

	[Fact]
	public void RandomSoundsAndSpeechTakeTurns()
	{
		Level("default");
		AudioClip clip = new AudioClip();
		RandomStartSound random = null;
		GopherController gopher = null;
		PlayerSpeech.UpdateTimeout();
		Engine.Build(() =>
		{
			random = Make("Random", typeof(AudioSource), typeof(RandomStartSound)).GetComponent<RandomStartSound>();
			random.Sounds = new[] { clip };
			PlayerSpeech speech = Make("Speech", typeof(PlayerSpeech)).GetComponent<PlayerSpeech>();
			speech.Sounds = new[] { clip };
			speech.MinDelay = speech.MaxDelay = 0.5f;
			gopher = Make("Gopher", typeof(Animator), typeof(AudioSource), typeof(GopherController)).GetComponent<GopherController>();
			gopher.Sounds = new[] { clip };
			gopher.SoundThresholds = new[] { 0f };
			gopher.MinDelay = gopher.MaxDelay = 2;
		});
		// The random start sound plays as soon as it is built.
		Assert.Same(clip, random.audio.LastPlayed);

		Engine.Run(0.6f);
		// After 0.6 seconds the player has said nothing, although the speech delay was set to 0.5,
		// and the gopher's RandomIdle parameter lies between 0 and 1.
		Assert.Null(Player.audio.LastPlayed);
		Assert.InRange(gopher.GetComponent<Animator>().GetFloat("RandomIdle"), 0, 1);

		Engine.Run(1.6f);
		// By about 2.2 seconds the gopher, with its fixed 2-second delay and a zero threshold, has
		// played its clip, and PlayerSpeech then reports it cannot speak.
		Assert.Same(clip, gopher.audio.LastPlayed);
		Assert.False(PlayerSpeech.CanSpeak());
	}

	[Fact]
	public void EffectsRumbleFlashAndCleanUp()
	{
		Level("default");
		// The prefab stays inactive so the pool clones it on Spawn; it rumbles the camera, flashes
		// white for one second and is handed back to the pool by EffectCleanup.
		QualitySettings.SetQualityLevel((int)Quality.Level.Good);
		GameObject rumble = new GameObject("Rumble", typeof(PoolObject), typeof(CameraRumbleEffect), typeof(ScreenFlashEffect), typeof(ParticleSystem), typeof(EffectCleanup));
		rumble.SetActive(false);
		rumble.GetComponent<CameraRumbleEffect>().Duration = 1;
		rumble.GetComponent<CameraRumbleEffect>().Magnitude = 0.5f;
		rumble.GetComponent<ScreenFlashEffect>().ScreenFlashColor = Color.white;
		rumble.GetComponent<ScreenFlashEffect>().ScreenFlashDuration = 1;
		rumble.GetComponent<EffectCleanup>().Pooled = true;
		rumble.GetComponent<ParticleSystem>().startLifetime = 0.5f;
		Make("Overlay", typeof(OverlayEffectController));
		Transform camera = Find<OrbitalCameraController>().transform;
		Find<OrbitalCameraController>().StartFollowing(Player.transform);
		// Three seconds let the orbital camera settle on the player, so any later movement comes
		// from the rumble.
		Engine.Run(3);
		Vector3 settled = camera.position;

		GameObject effect = PoolManager.Spawn(rumble);
		Engine.Step(0.03f);
		Engine.Step(0.03f);

		Assert.NotEqual(settled, camera.position);

		// The flash starts near full opacity.
		Assert.True(Find<OverlayEffectController>().Color.a > 0.9f);
		effect.GetComponent<ParticleSystem>().Stop();
		// Once the particles are stopped, their 0.5-second lifetime plus a margin lets cleanup
		// deactivate the effect.
		Engine.Run(0.6f);
		Assert.False(effect.activeSelf);

		// The pooled object is reused, and 1.5 seconds later the overlay has faded back to clear.
		Assert.Same(effect, PoolManager.Spawn(rumble));
		Engine.Run(1.5f);
		Assert.Equal(Color.clear, Find<OverlayEffectController>().Color);
	}

	[Fact]
	public void FireworksLaunchAroundThePlayer()
	{
		Level("default");
		GameObject firework = new GameObject("Firework", typeof(ParticleSystem), typeof(FireworksEffectController));
		firework.SetActive(false);
		firework.GetComponent<FireworksEffectController>().Colors = new[] { Color.white };
		FireworksController fireworks = null;
		Engine.Build(() =>
		{
			fireworks = Make("Fireworks", typeof(FireworksController)).GetComponent<FireworksController>();
			fireworks.FireworksEffect = firework;
			fireworks.MinSpawn = fireworks.MaxSpawn = 1;
		});
		// The player sits 6.5 units up, so fireworks launched around it land between 6 and 7 units
		// from the origin.
		GameObject.Find("Player").transform.position = new Vector3(0, 6.5f, 0);

		Engine.Run(2);
		// Nothing is launched in the first two seconds; one firework appears by 4.1 seconds and
		// takes the single configured colour.
		Assert.Null(GameObject.Find("Firework(Clone)"));
		Engine.Run(2.1f);

		GameObject launched = GameObject.Find("Firework(Clone)");
		Assert.InRange(launched.transform.position.magnitude, 6, 7);
		Assert.Equal(Color.white, launched.particleSystem.startColor);

		// With one-second periods and up to two per launch, more than eleven new fireworks appear
		// during the next 10.5 seconds.
		fireworks.MaxSpawn = 2;
		fireworks.MinPeriod = fireworks.MaxPeriod = 1;
		Engine.Run(4.1f);
		int before = Object.FindObjectsOfType(typeof(FireworksEffectController)).Length;
		Engine.Run(10.5f);
		Assert.True(Object.FindObjectsOfType(typeof(FireworksEffectController)).Length - before > 11);
	}

	[Fact]
	public void TheShootTutorialShowsWhileThePlayerDoesNotAim()
	{
		Level("default");
		GameObject tutorial = Make("Tutorial", typeof(Animation), typeof(ShootTutorial));
		Engine.Step(0.03f);

		// The tutorial is placed six units from the origin, compared to three decimals.
		Assert.Equal(6f, tutorial.transform.position.magnitude, 3);

		Vector3 ball = Camera.main.WorldToScreenPoint(Player.transform.position);
		// Pressing on the ball's screen position hides the tutorial; releasing shows it again and
		// plays its animation.
		Input.SetMouse(ball, true, false);
		Engine.Step(0.03f);
		Assert.False(tutorial.activeSelf);

		Input.SetMouse(ball, false, true);
		Engine.Step(0.03f);
		Assert.True(tutorial.activeSelf);
		Assert.True(tutorial.animation.isPlaying);

		Find<GameManager>().StartGame();
		Find<GameManager>().Complete();
		// Completing the game hides the tutorial.
		Assert.False(tutorial.activeSelf);
	}

	[Fact]
	public void DecorationsThrobSpinAndDrift()
	{
		Throbber throbber = null;
		Spin spin = null;
		Rigidbody drifting = null;
		Engine.Build(() =>
		{
			throbber = Make("Throb", typeof(Throbber)).GetComponent<Throbber>();
			throbber.MinThrob = 1;
			throbber.MaxThrob = 2;
			throbber.MinBob = 0;
			throbber.MaxBob = 1;
			spin = Make("Spin", typeof(Spin)).GetComponent<Spin>();
			spin.RotationSpeed = 90;
			drifting = Make("Drift", typeof(Rigidbody), typeof(BrownianMotion)).rigidbody;
		});
		// After one second the throb scale and bob height lie within their ranges, the spinner at
		// 90 degrees per second reads 270 on z, and the drifting body is moving.
		Engine.Run(1);

		Assert.InRange(throbber.transform.localScale.y, 1, 2);
		Assert.InRange(throbber.transform.localPosition.y, 0, 1);
		Assert.Equal(270f, spin.transform.localEulerAngles.z, 0);
		Assert.NotEqual(Vector3.zero, drifting.velocity);
	}

	[Fact]
	public void SpellEffectsFlyToTheHudAndGoBackToThePool()
	{
		Level("default");
		// A crystal is picked up before the crystal spell is activated.
		Find<GameManager>().LocalPlayer.PickupCrystal();
		CrystalSpellController crystals = Find<CrystalSpellController>();

		crystals.Activate(new Vector3(100, 100, 0));
		GameObject effect = GameObject.Find("CrystalSpellEffect(Clone)");
		// The spawned effect starts at its tween's from position and is deactivated after 1.1
		// seconds; the time spell effect does the same.
		Assert.Equal(effect.GetComponent<TweenPosition>().from, effect.transform.localPosition);

		Engine.Run(1.1f);
		Assert.False(effect.activeSelf);

		Find<TimeSpellController>().Activate(new Vector3(50, 50, 0));
		GameObject time = GameObject.Find("TimeSpellEffect(Clone)");
		Engine.Run(1.1f);
		Assert.False(time.activeSelf);
	}

	[Fact]
	public void AnimationEventsAndSplineSettingsReachTheirParts()
	{
		TMinusAnimationEventHandler handler = Make("TMinus", typeof(TMinusAnimationEventHandler)).GetComponent<TMinusAnimationEventHandler>();
		handler.Clock = Make("Clock", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		handler.Clock.Stop();
		// PlayClock restarts the stopped clock particles.
		handler.PlayClock();
		Assert.True(handler.Clock.isPlaying);

		SplineRoot root = Make("Spline", typeof(SplineRoot)).GetComponent<SplineRoot>();
		root.Duration = 4;
		root.Tension = 0.8f;
		root.WrapMode = eWrapMode.LOOP;
		root.gameObject.SetActive(false);
		HermiteSplineController controller = Make("Follower", typeof(HermiteSplineController)).GetComponent<HermiteSplineController>();

		// Apply activates the inactive spline root and copies its object, duration, wrap mode and
		// tension onto the controller.
		root.Apply(controller);

		Assert.True(root.gameObject.activeSelf);
		Assert.Same(root.gameObject, controller.SplineRoot);
		Assert.Equal(4, controller.Duration);
		Assert.Equal(eWrapMode.LOOP, controller.WrapMode);
		Assert.Equal(0.8f, controller.mSplineInterp.Tension);
	}
}
