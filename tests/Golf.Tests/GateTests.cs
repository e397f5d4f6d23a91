/*
 * Tests timed gate effects: their open and close cycle, how they are triggered, and when their
 * hazards hurt the ball. Gate builds an object with an AudioSource and the effect, sets two
 * one-second Times, and gives the effect a child part carrying the requested components. It counts
 * every Activated event, across all gates in the test, in the shared activations field.
 */
using UnityEngine;
using Xunit;

public class GateTests : World
{
	private int activations;

	private T Gate<T>(string name, params System.Type[] parts) where T : TimedGateEffect
	{
		T gate = null;
		Engine.Build(() =>
		{
			GameObject go = Make(name, typeof(AudioSource), typeof(T));
			gate = go.GetComponent<T>();
			gate.Times = new[] { 1f, 1f };
			gate.Gate = Make(name + "Part", parts);
			gate.Gate.transform.parent = go.transform;
		});
		gate.Activated += (sender, e) => activations++;
		return gate;
	}

	[Fact]
	public void TimedGatesOpenAndCloseOnTheirCycle()
	{
		PopupGateEffect popup = Gate<PopupGateEffect>("Popup");
		HingedGateEffect hinged = Gate<HingedGateEffect>("Hinged");
		PistonCrusherEffect piston = Gate<PistonCrusherEffect>("Piston", typeof(Animation));
		HingedGateEffect open = Gate<HingedGateEffect>("OpenHinged");
		open.Direction = HingedGateEffect.GateDirection.Back;
		open.State = TimedGateEffect.GateState.Open;
		open.PlayOnAwake = false;
		Engine.Step(0.03f);
		Vector3 closed = popup.Gate.transform.position;
		// This gate starts Open, faces Back and does not play on awake, so it sits at 270 degrees
		// from the start and stays there.
		Assert.Equal(270f, open.Gate.transform.localEulerAngles.y, 0);

		Engine.Run(2);

		Assert.True(popup.IsOpen());
		Assert.True(Vector3.Distance(closed + Vector3.down, popup.Gate.transform.position) < 0.05f);
		Assert.Equal(90f, hinged.Gate.transform.localEulerAngles.y, 0);
		Assert.Equal(270f, open.Gate.transform.localEulerAngles.y, 0);
		Assert.True(piston.Gate.animation.IsPlaying("Open"));
		// The three gates that play on awake have each activated once by 2 seconds; the still open
		// hinged gate adds nothing.
		Assert.Equal(3, activations);

		Engine.Run(1);

		Assert.True(popup.IsClosed());
		Assert.True(piston.Gate.animation.IsPlaying("Close"));
		// By 3 seconds each of the three has activated a second time, for 6 in total.
		Assert.Equal(6, activations);
	}

	[Fact]
	public void ATrapDisarmedAndFiredAgainKeepsOneCycle()
	{
		SpikePadEffect spikes = Gate<SpikePadEffect>("Spikes");
		Engine.Run(0.5f);

		spikes.Disarm();
		spikes.Fire();
		// Disarm followed at once by Fire still gives only 2 activations in 2.6 seconds, the same
		// count as a single uninterrupted cycle.
		Engine.Run(2.6f);

		Assert.Equal(2, activations);
	}

	[Fact]
	public void AButtonPadActivatesWhenTouchedAndTintsItsButton()
	{
		ButtonPadEffect pad = Gate<ButtonPadEffect>("Button", typeof(MeshRenderer));
		pad.Gate.renderer.sharedMaterial = new Material((Shader)null);
		pad.PlayOnAwake = false;
		Engine.Step(0.03f);
		GameObject ball = Make("Ball", typeof(SphereCollider));
		ball.tag = "Player";

		pad.OnTriggerEnter(ball.collider);
		pad.Open();

		Assert.Equal(1, activations);
		// The touched button's material colour becomes white scaled by 0.6.
		Assert.Equal(Color.white * 0.6f, pad.Gate.renderer.material.GetColor("_Color"));
	}

	[Fact]
	public void ZapAndCrusherGatesWorkTheirParts()
	{
		ZapGateEffect zap = Gate<ZapGateEffect>("Zap", typeof(LineRenderer));
		CrusherGateEffect crusher = Gate<CrusherGateEffect>("Crusher");
		crusher.LeftPiston = Make("Left", typeof(Animation));
		crusher.RightPiston = Make("Right", typeof(Animation));
		Engine.Run(0.2f);
		LineRenderer arc = zap.Gate.GetComponent<LineRenderer>();
		Vector3 before = arc.GetPosition(1);
		Engine.Run(0.1f);

		Assert.Equal(6, arc.positionCount);
		// The zap arc has 6 points, and its second point changes between frames.
		Assert.NotEqual(before, arc.GetPosition(1));

		Engine.Run(1);

		Assert.False(zap.Gate.activeSelf);
		Assert.False(zap.audio.isPlaying);
		Assert.True(crusher.LeftPiston.animation.IsPlaying("Open"));
		Assert.True(crusher.RightPiston.animation.IsPlaying("Open"));
	}

	[Fact]
	public void SpikesAndTrapsHurtOnlyWhileClosedInPlayAndOncePerTwoSeconds()
	{
		Load("Level1");
		GameObject stun = new GameObject("Stun");
		stun.SetActive(false);
		SpikePadEffect spikes = Gate<SpikePadEffect>("Spikes");
		spikes.StunEffect = stun;
		ZapGateEffect zap = Gate<ZapGateEffect>("Zap", typeof(LineRenderer));
		zap.StunEffect = stun;
		spikes.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		zap.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		Engine.Step(0.03f);
		GameObject ball = GameObject.FindWithTag("Player");
		// While the game is paused, no touch creates a stun effect, whether the gate is disarmed
		// or fired.
		Find<GameManager>().Game.Paused = true;

		foreach (TimedGateEffect gate in new TimedGateEffect[] { spikes, zap })
		{
			gate.SendMessage("Disarm");
			Engine.Touch(ball, gate.gameObject);
			gate.SendMessage("Fire");
			Engine.Touch(ball, gate.gameObject);
		}
		Assert.Null(GameObject.Find("Stun(Clone)"));

		Find<GameManager>().Game.Paused = false;
		Find<GameManager>().StartGame();
		foreach (TimedGateEffect gate in new TimedGateEffect[] { spikes, zap })
		{
			gate.SendMessage("Disarm");
			Engine.Touch(ball, gate.gameObject);
			Assert.Null(GameObject.Find("Stun(Clone)"));

			gate.SendMessage("Fire");
			Engine.Touch(ball, gate.gameObject);
			// Renaming the first stun clone means a find only succeeds if the second touch spawns
			// another one. None appears, because of the two-second limit.
			GameObject.Find("Stun(Clone)").name = "Hurt";
			Engine.Touch(ball, gate.gameObject);
			Assert.Null(GameObject.Find("Stun(Clone)"));
		}

		// After 2.1 seconds the limit has passed, and touching the fired zap stuns again.
		Engine.Run(2.1f);
		zap.Fire();
		Engine.Touch(ball, zap.gameObject);
		Assert.NotNull(GameObject.Find("Stun(Clone)"));
	}
}
