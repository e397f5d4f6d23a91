/*
 * Drives the player ball from touch or mouse input. A press near the ball on screen starts aiming,
 * dragging sets an aim vector on the plane tangent to the ball, and releasing applies that vector
 * as a force. Update runs animation, emergency stops, aiming and the in-play check in that order,
 * while FixedUpdate caps speed. A shot stays in play until the ball is idle; then velocity is
 * zeroed and the game manager's local player is told. Game-manager events pause input, end control
 * on completion or failure, and schedule speech clips.
 */
using System;
using UnityEngine;
using AndroidDeviceDetection;
using Random = UnityEngine.Random;

public class PlayerController : Singleton<PlayerController> {

	public GameObject PlayerModel;
	public GameObject Trail;
	public GameObject Shadow;
	public GameObject ShotEffect;
	public GameObject StopEffect;
	public bool AllowEmergencyStops;
	public bool AimForwards;
	public PlayerAim AimIndicator;
	public AudioClip[] IdleSounds;
	public float[] IdleSoundThresholds;
	public AudioClip[] VictorySounds;
	public AudioClip[] OutOfTimeSounds;

	// configuration parameters
	public float AimMaxDistance = 10;
	/// <summary>
	/// Largest distance, as a fraction of the larger screen side, between press and ball that
	/// starts aiming; the moving value is used once the ball is not idle.
	/// </summary>
	public float AimThresholdIdle = 0.05f;
	public float AimThresholdMoving = 0.15f;
	/// <summary>
	/// Screen-distance range, in fractions of the larger screen side, that GetCurrentAim maps onto
	/// ShotMinPower to ShotMaxPower.
	/// </summary>
	public float ShotMinScreenDistance = 0.05f;
	public float ShotMaxScreenDistance = 0.2f;
	/// <summary>
	/// Multiplies both screen-distance bounds, blended from Close to Far by the camera's distance
	/// fraction.
	/// </summary>
	public float ShotScreenScaleClose = 2;
	public float ShotScreenScaleFar = 1;
	/// <summary>
	/// Multiplies the final shot power, blended from Close to Far the same way.
	/// </summary>
	public float ShotZoomScaleClose = 0.5f;
	public float ShotZoomScaleFar = 1;
	public float ShotMinPower = 0.05f;
	public float ShotMaxPower = 1;
	public float ShotPowerScale = 750;
	/// <summary>
	/// Shots are refused while the ball moves at this speed or faster.
	/// </summary>
	public float ShotMaxPlayerSpeed = 100;
	public float MaxSpeed = 15;
	public float IdleSpeed = 0.1f;
	/// <summary>
	/// For this many seconds after a shot IsIdle returns false, so a ball that starts slowly is not
	/// stopped at once.
	/// </summary>
	public float MinInPlayTime = 0.5f;
	public float MinRollTime = 1;
	public float ScreenEdgeMargin = 0.001f;
	public float IdleSoundProbability = 0.4f;

	// state variables
	private Transform t;
	private Animator animator;
	private bool aiming;
	private Vector3 aim;
	private Vector3 forward;
	private float nextRandomUpdate;
	/// <summary>
	/// Set only when a single touch starts aiming; a different finger then cancels the aim.
	/// </summary>
	private int aimingFingerId;
	private bool inPlay;
	private float inPlayMinTime;
	private OrbitalCameraController cameraController;
	private Camera cam;
	private bool paused;
	private GameManager gameManager;
	private bool dead;
	/// <summary>
	/// Cleared on level completion or failure, after which aiming can no longer start.
	/// </summary>
	private bool controllable = true;
	private DamageType deathDamage;
	/// <summary>
	/// -1 means no idle clip has played yet, so every index is allowed.
	/// </summary>
	private int lastIdleSoundIndex = -1;
	private float nextIdleForwardUpdate;

	// events
	public event EventHandler StartedAiming;
	public event EventHandler StoppedAiming;

	public Vector3 Aim { get { return aim; } }
	public int Lives { get; private set; }

	public enum DamageType {
		Spikes,
		Zap,
		Crush,
		Water,
		Explode
	}

	public void Start() {
		// One life means the suit absorbs one hit it protects against; the next such hit kills.
		Lives = 1;
		t = transform;
		animator = GetComponentInChildren<Animator>();
		cameraController = Singleton<OrbitalCameraController>.Instance;
		cam = cameraController.camera;
		gameManager = Singleton<GameManager>.Instance;
		gameManager.Game.PauseChanged += OnPauseChanged;
		gameManager.Completed += OnLevelComplete;
		gameManager.Failed += OnLevelFail;
		gameManager.OutOfTime += OnLevelOutOfTime;
	}

	public void Update() {
		if (paused) {
			return;
		}
		UpdateAnimation();
		if (AllowEmergencyStops) {
			UpdateEmergencyStop();
		}
		if (aiming) {
			UpdateAiming();
		} else if (CanStartAiming()) {
			StartAiming();
		}
		if (inPlay) {
			UpdateInPlay();
		}
	}

	/// <summary>
	/// Caps speed in the physics step, skipped while paused.
	/// </summary>
	public void FixedUpdate() {
		if (paused) {
			return;
		}
		UpdateVelocity();
	}

	public bool IsAiming() {
		return aiming;
	}

	public bool CanShoot() {
		if (dead) {
			return false;
		}
		return rigidbody.velocity.magnitude < ShotMaxPlayerSpeed;
	}

	/// <summary>
	/// Idle means past the post-shot grace time and no faster than IdleSpeed.
	/// </summary>
	public bool IsIdle() {
		if (Time.time <= inPlayMinTime) {
			return false;
		}
		return rigidbody.velocity.magnitude <= IdleSpeed;
	}

	public bool IsMoving() {
		return !IsIdle();
	}

	public void OnTeleported(TeleportPadEffect effect) {
		gameObject.SetActive(false);
		Invoke("OnTeleportSpawn", effect.ArrivalEffectDelay);
	}

	/// <summary>
	/// A suit only guards against its matching hazard and only while lives remain; Crush and
	/// Explode are never blocked.
	/// </summary>
	public bool IsProtectedAgainst(DamageType damageType) {
		if (Lives <= 0) {
			return false;
		}
		SuitType suit = Singleton<LevelManager>.Instance.Suit.Type;
		switch (damageType) {
			case DamageType.Spikes:
				return suit == SuitType.Desert;
			case DamageType.Water:
				return suit == SuitType.Water;
			case DamageType.Zap:
				return suit == SuitType.Ice;
			default:
				return false;
		}
	}

	private int GetDeathAnimation(DamageType damageType) {
		switch (damageType) {
			case DamageType.Spikes:
				return 1;
			case DamageType.Water:
				return 1;
			case DamageType.Zap:
				return 1;
			case DamageType.Crush:
				return 1;
			case DamageType.Explode:
				return 1;
			default:
				return 0;
		}
	}

	/// <summary>
	/// An unprotected hit marks the player dead and fails the level. Either way a life is spent if
	/// any remain, so with one life a protected hit uses up the shield and the next hit of that
	/// type kills.
	/// </summary>
	public void Damage(int type) {
		DamageType damageType = (DamageType)type;
		if (!IsProtectedAgainst(damageType)) {
			// the player has died
			dead = true;
			deathDamage = damageType;
			if (damageType == DamageType.Crush) {
				// Crushing freezes physics and squashes the model over a tenth of a second.
				rigidbody.isKinematic = true;
				iTween.ScaleTo(gameObject, new Vector3(0.1f, 0.5f, 1), 0.1f);
			}
			Singleton<GameManager>.Instance.Fail();
		}
		if (Lives > 0) {
			Lives--;
		}
	}

	public bool CanDrown() {
		return !IsProtectedAgainst(DamageType.Water);
	}

	public void Drown() {
		// Freezing physics lets iTween sink the ball 1.5 units toward the world origin over two
		// seconds.
		rigidbody.isKinematic = true;
		iTween.MoveTo(gameObject, t.position - t.position.normalized * 1.5f, 2);
		Shadow.SetActive(false);
	}

	/// <summary>
	/// Aiming starts only on a fresh press this frame, within camera range, and near the ball on
	/// screen. Exactly one touch is read by its Began phase; otherwise the mouse button is used.
	/// </summary>
	private bool CanStartAiming() {
		if (dead) {
			return false;
		}
		if (!controllable) {
			return false;
		}

		bool pointerDown = false;
		if (Input.touchCount == 1) {
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began) {
				pointerDown = true;
			}
		} else if (Input.GetMouseButtonDown(0)) {
			pointerDown = true;
		}
		if (!pointerDown) {
			return false;
		}

		float distanceToPlayer = Vector3.Distance(t.position ,cam.transform.position);
		if (distanceToPlayer > AimMaxDistance) {
			return false;
		}

		// E.g. on a 1920x1080 screen an idle ball accepts presses within 0.05 × 1920 = 96 pixels
		// of it.
		float aimThreshold = IsIdle() ? AimThresholdIdle : AimThresholdMoving;
		Vector2 playerScreen = cam.WorldToScreenPoint(t.position);
		Vector2 pointScreen = GetCurrentScreenPoint();
		float screenSize = Mathf.Max(Screen.width, Screen.height);
		float screenDistance = (pointScreen - playerScreen).magnitude / screenSize;

		return screenDistance < aimThreshold;
	}

	/// <summary>
	/// Releasing the pointer while the ball moves stops it at once, unless the release is shooting
	/// a nonzero aim.
	/// </summary>
	private void UpdateEmergencyStop() {
		if (!IsMoving()) {
			// already stopped
			return;
		}
		if (aiming && aim.magnitude != 0) {
			return;
		}
		bool pointerUp = false;
		if (Input.touchCount == 1) {
			if (Input.GetTouch(0).phase == TouchPhase.Ended) {
				pointerUp = true;
			}
		} else if (Input.GetMouseButtonUp(0)) {
			pointerUp = true;
		}
		if (pointerUp) {
			StopInPlay();
		}
	}

	private void UpdateVelocity() {
		Vector3 v = rigidbody.velocity;
		float s = v.magnitude;
		// Rescales velocity to MaxSpeed while keeping its direction.
		if (s > MaxSpeed) {
			s = MaxSpeed;
			rigidbody.velocity = v.normalized * s;
		}
	}

	private void StartAiming() {
		aiming = true;
		if (Input.touchCount == 1) {
			aimingFingerId = Input.GetTouch(0).fingerId;
		}
		if (AimIndicator) {
			AimIndicator.StartIndicator();
		}
		if (StartedAiming != null) {
			StartedAiming(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// The indicator is updated before release is checked, so the shot uses this frame's aim. A
	/// second touch, a different finger or a cancel drops the aim; a normal release also tries to
	/// shoot.
	/// </summary>
	private void UpdateAiming() {
		aim = GetCurrentAim();
		if (AimIndicator) {
			AimIndicator.UpdateIndicator(aim, CanShoot());
		}

		if (Input.touchCount > 1) {
			StopAiming();
		} else if (Input.touchCount == 1) {
			Touch touch = Input.GetTouch(0);
			if (touch.fingerId != aimingFingerId) {
				StopAiming();
			} else if (touch.phase == TouchPhase.Canceled) {
				StopAiming();
			} else if (touch.phase == TouchPhase.Ended) {
				StopAiming();
				StartInPlay();
			}
		} else if (Input.GetMouseButtonUp(0)) {
			StopAiming();
			StartInPlay();
		}
	}

	private void StopAiming() {
		aiming = false;
		if (AimIndicator) {
			AimIndicator.StopIndicator();
		}
		if (StoppedAiming != null) {
			StoppedAiming(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Nothing happens if the ball is too fast or the aim is zero, which includes presses released
	/// inside the dead zone.
	/// </summary>
	private void StartInPlay() {
		if (!CanShoot()) {
			return;
		}
		float s = aim.magnitude;
		if (s == 0) {
			return;
		}
		inPlay = true;
		SpawnShotEffect();
		cameraController.StartFollowing(t);
		rigidbody.WakeUp();
		// With defaults the largest aim (length 1 times zoom scale 1) gives a force of 750.
		rigidbody.AddForce(aim * ShotPowerScale);
		t.rotation = Quaternion.LookRotation(aim, t.position);
		// IsIdle returns false until this time, so UpdateInPlay cannot end the shot immediately.
		inPlayMinTime = Time.time + MinInPlayTime;

		// The first shot of a level starts the game.
		if (!gameManager.Game.Started) {
			gameManager.StartGame();
		}
		gameManager.LocalPlayer.StartInPlay();
	}

	private void UpdateInPlay() {
		if (IsIdle()) {
			StopInPlay();
		}
	}

	/// <summary>
	/// Guarded by inPlay, so repeated calls do nothing. Velocity is cleared only for non-kinematic
	/// bodies, which level completion, crushing and drowning make kinematic.
	/// </summary>
	private void StopInPlay() {
		if (!inPlay) {
			return;
		}
		if (IsMoving()) {
			SpawnStopEffect();
		}
		inPlay = false;
		if (!rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
		gameManager.LocalPlayer.StopInPlay();
	}

	/// <summary>
	/// Casts the pointer onto the plane tangent to the ball to get a direction, then sets power
	/// from screen distance. Defaults at distance fraction 0: scale 2, bounds 0.1 and 0.4; a
	/// distance of 0.25 gives factor 0.5, power 0.525, times zoom 0.5 = 0.2625.
	/// </summary>
	private Vector3 GetCurrentAim() {
		Vector2 pointScreen = GetCurrentScreenPoint();
		Ray ray = CreateScreenRay(pointScreen);

		// find intersection with the plane tangent to the player's position
		float distance = 0;
		// Normal is the ball's direction from the world origin, so the plane touches the sphere
		// around the origin at the ball.
		Plane plane = new Plane(t.position.normalized, t.position);
		// A ray parallel to the plane or pointing away from it yields no aim.
		if (!plane.Raycast(ray, out distance)) {
			return Vector3.zero;
		}

		Vector3 playerPosition = t.position;
		Vector3 markerPosition = ray.GetPoint(distance);
		Vector3 impulseDir = (markerPosition - playerPosition).normalized;
		// Unless AimForwards is set, the shot goes opposite the drag, like a slingshot.
		if (!AimForwards) {
			impulseDir *= -1;
		}
		
		// calculate pow scale
		Vector2 playerScreen = cam.WorldToScreenPoint(playerPosition);
		Vector2 pointerScreen = pointScreen;
		float screenSize = Mathf.Max(Screen.width, Screen.height);
		float screenDistance = (pointerScreen - playerScreen).magnitude / screenSize;
		float distanceFraction = cameraController.GetDistanceFraction();
		float distanceScale = Mathf.Lerp(ShotScreenScaleClose, ShotScreenScaleFar, distanceFraction);
		float minDistanceScaled = ShotMinScreenDistance * distanceScale;
		float maxDistanceScaled = ShotMaxScreenDistance * distanceScale;
		// Presses inside the scaled minimum distance are a dead zone with no shot.
		if (screenDistance <= minDistanceScaled) {
			return Vector3.zero;
		}
		screenDistance = Mathf.Clamp(screenDistance, minDistanceScaled, maxDistanceScaled);
		float distanceRange = maxDistanceScaled - minDistanceScaled;
		float distanceFactor = (screenDistance - minDistanceScaled) / distanceRange;
		float impulse = Mathf.Lerp(ShotMinPower, ShotMaxPower, distanceFactor);
		float zoomScale = Mathf.Lerp(ShotZoomScaleClose, ShotZoomScaleFar, distanceFraction);
		impulse *= zoomScale;

		// return final impulse
		return impulseDir * impulse;
	}

	private Vector2 GetCurrentScreenPoint() {
		// The first touch wins over the mouse whenever any touch exists.
		if (Input.touchCount > 0) {
			return Input.GetTouch(0).position;
		} else {
			return Input.mousePosition;
		}
	}

	private Ray CreateScreenRay(Vector2 s) {
		Vector3 v = new Vector3(s.x, s.y, 0);
		return cam.ScreenPointToRay(v);
	}

	private bool IsOnScreen(Vector2 s) {
		float margin = Screen.width * ScreenEdgeMargin;
		if (s.x < margin || s.x > Screen.width - margin) {
			return false;
		}
		if (s.y < margin || s.y > Screen.height - margin) {
			return false;
		}
		return true;
	}

	private void OnPauseChanged(object sender, EventArgs e) {
		paused = gameManager.Game.Paused;
	}

	/// <summary>
	/// Stops the shot, then glides the frozen ball to one unit below the launchpad in its local
	/// space over two seconds and removes control. A victory line follows 0.25 to 0.6 seconds
	/// later.
	/// </summary>
	private void OnLevelComplete(object sender, EventArgs e) {
		Transform launchpad = gameManager.Launchpad;
		StopInPlay();
		rigidbody.isKinematic = true;
		iTween.MoveTo(gameObject, launchpad.TransformPoint(0,-1,0), 2);
		if (AimIndicator) {
			AimIndicator.StopIndicator();
		}
		controllable = false;

		Invoke("PlayRandomVictorySpeech", UnityEngine.Random.Range(0.25f, 0.6f));
	}

	/// <summary>
	/// Respects the shared speech timeout and then renews it.
	/// </summary>
	private void PlayRandomVictorySpeech() {
		if (!PlayerSpeech.CanSpeak()) {
			return;
		}
		int count = VictorySounds.Length;
		int index = Random.Range(0, count);
		audio.PlayOneShot(VictorySounds[index]);
		PlayerSpeech.UpdateTimeout();
	}

	/// <summary>
	/// Plays even during the speech timeout, but still renews it.
	/// </summary>
	private void PlayRandomOutOfTimeSpeech() {
		int count = OutOfTimeSounds.Length;
		int index = Random.Range(0, count);
		audio.PlayOneShot(OutOfTimeSounds[index]);
		PlayerSpeech.UpdateTimeout();
	}

	private void OnLevelFail(object sender, EventArgs e) {
		StopInPlay();
		if (AimIndicator) {
			AimIndicator.StopIndicator();
		}
		controllable = false;
	}

	private void OnLevelOutOfTime(object sender, EventArgs e) {
		Invoke("PlayRandomOutOfTimeSpeech", UnityEngine.Random.Range(0.25f, 0.5f));
	}

	private void OnTeleportSpawn() {
		gameObject.SetActive(true);
		animator.SetBool("Rolling", true);
	}

	/// <summary>
	/// Rolling is shown only when the ball moves, is alive and Time.time is past 2 seconds. Every
	/// 0.5 to 1.5 seconds a new random idle value is sent to the animator, and with
	/// IdleSoundProbability chance it also picks an idle clip.
	/// </summary>
	private void UpdateAnimation() {
		UpdateForward();

		bool entering = Time.time < 2;
		bool rolling = !entering && !dead && IsMoving();

		animator.SetBool("Rolling", rolling);
		if (dead) {
			int death = GetDeathAnimation(deathDamage);
			animator.SetInteger("Death", death);
		}
		if (!rolling) {
			UpdateRotation();
		}

		if (Time.time > nextRandomUpdate) {
			float random = UnityEngine.Random.Range(0f, 1f);
			animator.SetFloat("RandomIdle", random);
			nextRandomUpdate = Time.time + UnityEngine.Random.Range(0.5f, 1.5f);

			// play sound
			float r2 = UnityEngine.Random.Range(0f, 1f);
			if (!entering
				&& !gameManager.Game.Ended
			    && !rolling
			    && r2 < IdleSoundProbability) {
				PlayRandomIdleSound(random);
			}
		}
	}

	/// <summary>
	/// Scans from the last index down and plays the first clip whose threshold is at or below
	/// randomIdle and that was not played last. E.g. thresholds {0, 0.5} and 0.7 play index 1, or
	/// index 0 if 1 played last. IdleSoundThresholds needs at least as many entries as IdleSounds.
	/// </summary>
	private void PlayRandomIdleSound(float randomIdle) {
		if (!PlayerSpeech.CanSpeak()) {
			return;
		}
		int count = IdleSounds.Length;
		for (int i = count - 1; i >= 0; i--) {
			if (randomIdle >= IdleSoundThresholds[i] && i != lastIdleSoundIndex) {
				lastIdleSoundIndex = i;
				audio.PlayOneShot(IdleSounds[i]);
				PlayerSpeech.UpdateTimeout();
				break;
			}
		}
	}

	/// <summary>
	/// While aiming, the ball faces the aim. Otherwise forward is rebuilt from two cross products
	/// with up, which flattens it onto the tangent plane; a zero forward starts from Vector3.left.
	/// An idle living ball turns up to 30 degrees either way every 0.5 to 3 seconds.
	/// </summary>
	private void UpdateForward() {
		if (aiming && aim.magnitude > 0) {
			forward = aim.normalized;
		} else {
			Vector3 up = t.position.normalized;
			Vector3 vel = rigidbody.velocity.normalized;
			Vector3 right;
			if (vel.magnitude > 2) {
				right = Vector3.Cross(vel, up);
			} else if (forward.magnitude <= 0) {
				right = Vector3.Cross(up, Vector3.left);
			} else {
				right = Vector3.Cross(up, forward);
			}
			forward = Vector3.Cross(right, up);

			bool shakeForward = Time.time > nextIdleForwardUpdate;
			if (!dead && IsIdle() && shakeForward) {
				forward = Quaternion.AngleAxis(Random.Range(-30f, 30f), up) * forward;
				nextIdleForwardUpdate = Time.time + Random.Range(0.5f, 3f);
			}
		}
	}

	private void UpdateRotation() {
		Quaternion targetRot = Quaternion.LookRotation(forward, t.position);
		// Covers a fraction of the remaining turn each frame; at 60 fps about a third.
		Quaternion nextRot = Quaternion.Slerp(t.rotation, targetRot, Time.deltaTime * 20);
		t.rotation = nextRot;
	}

	private void SpawnShotEffect() {
		if (!ShotEffect) {
			return;
		}

		GameObject effectInstance = PoolManager.Spawn(ShotEffect);
		// Parenting keeps the effect on the ball as it rolls.
		effectInstance.transform.parent = t;
		effectInstance.transform.position = t.position;
	}

	private void SpawnStopEffect() {
		if (!StopEffect) {
			return;
		}

		GameObject effectInstance = PoolManager.Spawn(StopEffect);
		effectInstance.transform.parent = t;
		effectInstance.transform.position = t.position;
	}
}
