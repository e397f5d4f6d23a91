/*
 * Checks course pieces that act on the ball when touched: pads, zones, teleports, bumpers,
 * rollers, conveyors, bridges, doors and destructibles. Ball creates one tagged sphere per test
 * and only resets its velocity on later calls. Effect adds each piece to a box collider at a given
 * position. Each test steps once after setup, then uses Engine.Touch or the trigger callbacks and
 * compares the ball's velocity or the piece's state.
 */
using UnityEngine;
using Xunit;

public class TriggerTests : World
{
	/// <summary>
	/// Created on the first Ball call and shared by the later calls in the same test.
	/// </summary>
	private GameObject ball;

	private GameObject Ball(Vector3 velocity)
	{
		if (ball == null)
		{
			ball = Make("Ball", typeof(Rigidbody), typeof(SphereCollider));
			// Tagged Player, unlike the untagged Other in the zone test, which the zone ignores.
			ball.tag = "Player";
		}
		ball.rigidbody.velocity = velocity;
		return ball;
	}

	private T Effect<T>(string name, Vector3 position) where T : Component
	{
		GameObject go = Make(name, typeof(BoxCollider));
		go.transform.position = position;
		// The collider is a trigger for TriggerEffect types and for the conveyor and bridge, and
		// solid for the rest; it is set before the component is added.
		go.collider.isTrigger = typeof(TriggerEffect).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(ConveyorBeltEffect) || typeof(T) == typeof(BridgeBoostEffect);
		return (T)go.AddComponent(typeof(T));
	}

	[Fact]
	public void PadsSpeedUpAndTurnTheBall()
	{
		SpeedBoostPadEffect boost = Effect<SpeedBoostPadEffect>("Boost", Vector3.zero);
		boost.SpeedMultiplier = 2;
		boost.SpeedAdded = 1;
		DirectionalPadEffect turn = Effect<DirectionalPadEffect>("Turn", Vector3.zero);
		turn.transform.rotation = Quaternion.Euler(0, 90, 0);
		turn.Loft = 1;
		Engine.Step(0.03f);

		Engine.Touch(Ball(new Vector3(0, 0, 2)), boost.gameObject);
		// Speed 2 becomes 2 × 2 + 1 = 5; a second touch leaves a fresh speed of 2 unchanged.
		Assert.Equal(new Vector3(0, 0, 5), ball.rigidbody.velocity);

		Engine.Touch(Ball(new Vector3(0, 0, 2)), boost.gameObject);
		Assert.Equal(new Vector3(0, 0, 2), ball.rigidbody.velocity);

		Engine.Touch(Ball(new Vector3(0, 0, 2)), turn.gameObject);
		// The pad, turned 90 degrees about y, sends the ball along +x at its speed of 2 and adds
		// its loft of 1 upward.
		Assert.Equal(new Vector3(2, 1, 0), ball.rigidbody.velocity);
	}

	[Fact]
	public void AZoneActivatesAndSpawnsItsEffectWhenTheBallEnters()
	{
		GameObject effect = new GameObject("ZoneEffect");
		effect.SetActive(false);
		TriggerZoneEffect zone = Effect<TriggerZoneEffect>("Zone", new Vector3(1, 2, 3));
		zone.ActivationEffect = effect;
		zone.Reactivates = false;
		ActivatorEffect activator = zone.gameObject.AddComponent<ActivatorEffect>();
		activator.ActivationEffect = effect;
		activator.Delay = 0.5f;
		int activations = 0;
		zone.Activated += (sender, e) => activations++;
		Engine.Step(0.03f);
		GameObject other = Make("Other", typeof(SphereCollider));

		// Only the Player-tagged ball activates the zone, and with Reactivates off its second
		// touch does nothing.
		Engine.Touch(other, zone.gameObject);
		Engine.Touch(Ball(Vector3.zero), zone.gameObject);
		Engine.Touch(ball, zone.gameObject);

		Assert.Equal(1, activations);
		Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("ZoneEffect(Clone)").transform.position);

		// The first clone is renamed so that the search after 0.6 seconds finds the clone the
		// activator spawns after its 0.5-second delay.
		GameObject.Find("ZoneEffect(Clone)").name = "First";
		Engine.Run(0.6f);
		Assert.NotNull(GameObject.Find("ZoneEffect(Clone)"));
	}

	[Fact]
	public void TheTeleportMovesTheBallToItsDestinationPad()
	{
		Load("Level1");
		TeleportPadEffect arrival = Effect<TeleportPadEffect>("Arrival", new Vector3(0, 0, -1));
		arrival.transform.rotation = Quaternion.Euler(0, 90, 0);
		arrival.ArrivalEffect = new GameObject("ArrivalEffect");
		arrival.ArrivalEffect.SetActive(false);
		TeleportPadEffect departure = Effect<TeleportPadEffect>("Departure", new Vector3(1, 0, 0));
		departure.ArrivalDestination = arrival.gameObject;
		Engine.Step(0.03f);
		GameObject player = GameObject.FindWithTag("Player");
		player.rigidbody.velocity = new Vector3(0, 0, 3);

		Engine.Touch(player, departure.gameObject);

		// The ball lands at the arrival's offset, and its velocity (0,0,3) is turned by the
		// arrival's 90-degree rotation into (3,0,0).
		Assert.Equal(arrival.transform.TransformPoint(arrival.ArrivalOffset), player.transform.position);
		Assert.Equal(new Vector3(3, 0, 0), player.rigidbody.velocity);
		// The player stays hidden until about a second later, when it reappears along with the
		// arrival effect.
		Assert.False(player.activeSelf);

		Engine.Run(1.1f);

		Assert.True(player.activeSelf);
		Assert.NotNull(GameObject.Find("ArrivalEffect(Clone)"));
	}

	[Fact]
	public void BumpersAndRollersThrowTheBallBack()
	{
		BumperEffect bumper = Effect<BumperEffect>("Bumper", Vector3.zero);
		bumper.Bumper = Make("BumperModel");
		RollerEffect roller = Effect<RollerEffect>("Roller", Vector3.zero);
		roller.Roller = Make("RollerModel");
		PlayerCollisionEffect sparks = bumper.gameObject.AddComponent<PlayerCollisionEffect>();
		sparks.Effect = new GameObject("Sparks");
		sparks.Effect.SetActive(false);
		Engine.Step(0.03f);

		Ball(new Vector3(-2, 0, 0)).transform.position = new Vector3(1, 0, 0);
		Engine.Touch(ball, bumper.gameObject);

		// Approaching at -2 from x = 1, the ball is thrown back along +x at 5 and sparks appear;
		// an immediate second touch changes nothing.
		Assert.Equal(new Vector3(5, 0, 0), ball.rigidbody.velocity);
		Assert.NotNull(GameObject.Find("Sparks(Clone)"));

		Ball(new Vector3(-2, 0, 0));
		Engine.Touch(ball, bumper.gameObject);
		Assert.Equal(new Vector3(-2, 0, 0), ball.rigidbody.velocity);

		Engine.Touch(Ball(new Vector3(-2, 0, 0)), roller.gameObject);
		// The roller reverses x to 2 and adds -5 along z.
		Assert.Equal(new Vector3(2, 0, -5), ball.rigidbody.velocity);
	}

	[Fact]
	public void ConveyorsBridgesAndDoorsMoveWhatIsOnThem()
	{
		ConveyorBeltEffect conveyor = Effect<ConveyorBeltEffect>("Conveyor", Vector3.zero);
		conveyor.Force = new Vector3(10, 0, 0);
		BridgeBoostEffect bridge = Effect<BridgeBoostEffect>("Bridge", Vector3.zero);
		bridge.Boost = 10;
		RevolverDoorEffect door = Make("Door", typeof(RevolverDoorEffect)).GetComponent<RevolverDoorEffect>();
		door.Roller = Make("Panel");
		// Start is called by hand on the door, which was made outside Engine.Build.
		door.Start();
		Engine.Step(0.03f);

		conveyor.OnTriggerStay(Ball(new Vector3(0, 0, 1)).collider);
		bridge.OnTriggerStay(ball.collider);
		Engine.Step(0.02f);
		Engine.Step(0.02f);

		// After the pushes, x gains 10 × 0.02 = 0.2 from the conveyor and z gains 0.2 over its 1
		// from the bridge, one 0.02 step's worth of each; the door panel has turned.
		Assert.Equal(new Vector3(0.2f, 0, 1.2f), ball.rigidbody.velocity);
		Assert.NotEqual(Quaternion.identity, door.Roller.transform.rotation);
	}

	[Fact]
	public void AHardHitDamagesThenBreaksADestructible()
	{
		Load("Level1");
		Destructible rock = null;
		DestructibleDamageState cracked = null;
		Engine.Build(() =>
		{
			rock = Make("Rock", typeof(BoxCollider), typeof(Destructible)).GetComponent<Destructible>();
			rock.transform.position = new Vector3(0, 1, 1);
			cracked = Make("Cracked", typeof(DestructibleDamageState)).GetComponent<DestructibleDamageState>();
			cracked.MinHealth = 0;
			cracked.MaxHealth = 60;
			rock.DamageStates = new[] { cracked };
			rock.Drops = new GameObject("Drops");
			rock.Drops.SetActive(false);
		});
		int activations = 0;
		rock.Activated += (sender, e) => activations++;
		Engine.Step(0.03f);
		Assert.False(cracked.gameObject.activeSelf);

		Engine.Touch(Ball(new Vector3(0, 0, 3)), rock.gameObject);
		// A hit at speed 3 does no damage.
		Assert.Equal(100, rock.Health);

		Engine.Touch(Ball(new Vector3(0, 0, 17)), rock.gameObject);
		// A hit at speed 17 takes 40, leaving 60, which falls in the cracked state's range of 0 to
		// 60 and shows it.
		Assert.Equal(60, rock.Health);
		Assert.True(cracked.gameObject.activeSelf);

		Find<LevelManager>().UnlockEverything();
		// With the lava suit, the same speed-17 hit destroys the rock: health 0, collider off and
		// one activation.
		Find<LevelManager>().WearSuit("lava");
		Engine.Touch(Ball(new Vector3(0, 0, 17)), rock.gameObject);

		Assert.Equal(0, rock.Health);
		Assert.False(rock.collider.enabled);
		Assert.Equal(1, activations);
		// The drops start at zero scale and reach full scale within 1.1 seconds, by which time the
		// rock is hidden.
		Assert.Equal(Vector3.zero, GameObject.Find("Drops(Clone)").transform.localScale);
		Engine.Run(1.1f);
		Assert.Equal(Vector3.one, GameObject.Find("Drops(Clone)").transform.localScale);
		Assert.False(rock.gameObject.activeSelf);
	}
}
