// Props and scenery on the experience scene of DriveTests.cs.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PropTests : GameTest
{
	/// <summary>
	/// Returns the first live object with a T, or null when there is none. The snowball check after
	/// the train passes relies on that null.
	/// </summary>
	static T Find<T>() where T : Component { return Object.FindObjectOfType<T>(); }

	/// <summary>
	/// Builds a named child of parent at x, with a T attached, and returns that component.
	/// </summary>
	static T Make<T>(string name, GameObject parent, float x = 0) where T : Component
	{
		return Boot.Make(name, parent, new Vector3(x, 0, 0), typeof(T)).GetComponent<T>();
	}

	/// <summary>
	/// Sends OnPress(true) times times to the object that Find returns for T.
	/// </summary>
	static void Press<T>(int times = 1) where T : Component
	{
		for (int i = 0; i < times; i++) Host.Send(Find<T>().gameObject, "OnPress", true);
	}

	/// <summary>
	/// Keeps only the sound entries logged at or after index from. A test can then compare just the
	/// sounds caused since a mark.
	/// </summary>
	static string[] Sounds(int from) { return Host.Log.Skip(from).Where(l => l.StartsWith("sound:")).ToArray(); }

	[Fact]
	public void TouchedPropsAnimateWithTheirSounds()
	{
		E.Register(ExportType.GooglePaid, pages =>
		{
			GameObject p = pages[0];
			Balloon balloon = E.Anim<Balloon>("Balloon", p, 0, "b");
			balloon.Child = Boot.Make("String", balloon.gameObject);
			balloon.ActionName = "c";
			E.Anim<SpriteAnimation>("Chair", p, 0).gameObject.AddComponent<Chair>();
			E.Anim<ClickPlay>("Door", p, 0).m_AudioName = "door";
			E.Anim<SpriteAnimation>("Deer", p, 0).gameObject.AddComponent<Deer>();
			E.Anim<Ship1>("Ship", p, 0);
			SnowPeople man = E.Sprite("Snowman", p, 0, "f0", typeof(SnowPeople)).GetComponent<SnowPeople>();
			man.m_Body = man.m_Mid = Boot.Make("Body", man.gameObject);
			man.m_Head = Boot.Make("Head", man.gameObject);
			man.m_Body.SetActive(false);
			Rabbit rabbit = Make<Rabbit>("Rabbit", p);
			rabbit.m_Run = E.Anim<SpriteAnimation>("Run", rabbit.gameObject, 0);
			rabbit.m_Crouch = E.Anim<SpriteAnimation>("Crouch", rabbit.gameObject, 0);
			E.Anim<Mouse>("Mouse", p, 0);
			Pit pit = E.Box(E.Anim<Pit>("Pit", p, 800).gameObject, 200, 100).GetComponent<Pit>();
			pit.m_DropWater = Boot.Make("Drop", p, typeof(ParticleSystem), typeof(DropWater)).GetComponent<DropWater>();
			pit.m_DropWater.m_AudioName = "drop";
			SkyWheel wheel = Make<SkyWheel>("SkyWheel", p);
			wheel.m_Wheel = Boot.Make("Wheel", wheel.gameObject);
			Boot.Make("Cabin", wheel.m_Wheel, new Vector3(100, 0, 0), typeof(SkyWheelItem));
			wheel.m_ColliderUp = Boot.Make("Up", wheel.gameObject);
			wheel.m_ColliderDown = Boot.Make("Down", wheel.gameObject);
		});
		E.Load();
		// Marks the log so that only the presses below are compared.
		int from = Host.Log.Count;
		Press<Balloon>();
		Press<Chair>(2);
		Press<ClickPlay>(2);
		Press<Deer>(2);
		Press<Ship1>();
		Press<SnowPeople>(2);
		Press<Rabbit>();
		Press<Mouse>(2);
		// The whole sequence must match exactly and in order. Two presses each of the door,
		// snowman and mouse must give only one sound. The chair's two presses give two different
		// sounds.
		Assert.Equal(new[] { "ballon_break on Balloon", "chair_wood on Chair", "chair_open on Chair", "door on Door", "touch_elk on Deer",
			"touch_elk on Deer", "ship_water on Ship", "snowball_hit on Snowman", "rabbit_jump on Rabbit", "mouse_up on Mouse" }
			.Select(s => "sound: " + s), Sounds(from));
		Assert.True(Find<Chair>().GetComponent<SpriteAnimation>().m_IsPlaying && Find<ClickPlay>().m_IsPlaying && Find<Ship1>().m_IsPlaying);
		Assert.True(Find<Deer>().GetComponent<SpriteAnimation>().m_IsPlaying && Find<Mouse>().m_IsPlaying);
		SnowPeople man = Find<SnowPeople>();
		// The pressed snowman shows its body, hides its own sprite, and plays at volume 0.5.
		Assert.True(man.m_Body.activeSelf && !man.GetComponent<UISprite>().enabled);
		Assert.Equal(0.5f, man.GetComponent<AudioSource>().volume);
		Balloon balloon = Find<Balloon>();
		// The balloon's sprite is ActionName c plus frame 0, and its string child is hidden.
		Assert.Equal("c0", balloon.GetComponent<UISprite>().spriteName);
		Assert.False(balloon.Child.activeSelf);
		Rabbit rabbit = Find<Rabbit>();
		float x = rabbit.transform.position.x;
		string frames = "";
		// Collects the chair's sprite name after each of 55 steps. The check then needs f0
		// directly followed by f2 somewhere in that run.
		for (int i = 0; i < 55; i++, Host.Step()) frames += Find<Chair>().GetComponent<UISprite>().spriteName;
		Assert.Contains("f0f2", frames);
		// A destroyed Unity object converts to false, so this asserts that the balloon was
		// destroyed within those 55 steps.
		Assert.False(balloon);
		Assert.True(rabbit.m_Run.m_IsPlaying);
		Assert.NotEqual(x, rabbit.transform.position.x);

		from = Host.Log.Count;
		Pit pit = Find<Pit>();
		// The finger lands 0.1 right of the pit. This must leave the train coasting in Inertia,
		// play only the drop sound, and move the drop emitter to the finger's x.
		Host.FingerDown(0, E.Screen(pit.transform.position + new Vector3(0.1f, 0)));
		Assert.Equal(ExpTrain.DriveState.Inertia, E.Train.m_DriveState);
		Assert.Equal(new[] { "sound: drop on Drop" }, Sounds(from));
		Assert.True(pit.m_DropWater.particleSystem.isPlaying);
		Assert.Equal(pit.transform.position.x + 0.1f, pit.m_DropWater.transform.position.x, 4);

		SkyWheel wheel = Find<SkyWheel>();
		Assert.False(wheel.m_ColliderDown.activeSelf);
		// A drag of 100 along x on the upper collider must set the wheel's speed to -20.
		Host.Send(wheel.m_ColliderUp, "OnDrag", new Vector2(100, 0));
		Assert.Equal(-20, wheel.m_Speed, 3);
		float z = wheel.m_Wheel.transform.localRotation.eulerAngles.z;
		Host.Run(1);
		// One second at -20 must move the wheel to (z + 340) % 360, the same angle as z - 20 kept
		// within 0 to 360.
		Assert.Equal((z + 340) % 360, wheel.m_Wheel.transform.localRotation.eulerAngles.z, 1);
		// The cabin's world rotation stays near zero while the wheel turns, so it remains upright.
		Assert.InRange(Find<SkyWheelItem>().transform.rotation.z, -1e-4f, 1e-4f);
		// A tap on the upper collider stops the wheel.
		Host.Tap(wheel.m_ColliderUp);
		Assert.Equal(0, wheel.m_Speed);
	}

	[Fact]
	public void PropsReactToThePassingTrain()
	{
		E.Register(ExportType.GooglePaid, pages =>
		{
			GameObject p = pages[0];
			E.Box(E.Anim<Mouse>("Mouse", p, 400).gameObject);
			E.Box(E.Anim<SnowBall>("SnowBall", p, 500).gameObject);
			Pit pit = E.Box(E.Anim<Pit>("Pit", p, 650).gameObject).GetComponent<Pit>();
			pit.m_DropWater = E.Box(Boot.Make("Drop", p, new Vector3(650, 0, 0), typeof(ParticleSystem), typeof(DropWater))).GetComponent<DropWater>();
			pit.m_DropWater.m_AudioName = "drop";
			WashCar wash = E.Box(Make<WashCar>("WashCar", p, 800).gameObject).GetComponent<WashCar>();
			wash.Front = E.Anim<SpriteAnimation>("Front", wash.gameObject, 0);
			wash.Back = E.Anim<SpriteAnimation>("Back", wash.gameObject, 0);
			ColorBar bar = E.Box(Make<ColorBar>("ColorBar", p, 1500).gameObject).GetComponent<ColorBar>();
			bar.m_PS = Make<ParticleSystem>("Fireworks", bar.gameObject);
			E.Sprite("Spark", bar.m_PS.gameObject, 0, "f0", typeof(Rigidbody2D), typeof(ColorBarItem));
			E.Box(Boot.Make("Ball", p, new Vector3(1100, 0, 0), typeof(Rigidbody2D), typeof(SmallBall)), 100, 600, false).GetComponent<SmallBall>().m_AudioName = "ball";
			Make<CloudFlow>("Cloud", p);
			Make<Shadows>("Shadows", p).m_Pages = new[] { Boot.Make("Shade", p).transform };
			Mask mask = Make<Mask>("Mask", p);
			// The mask follows the Camera found under the page's parent. The mask is given a
			// maximum of (9999, 0).
			mask.m_Target = p.transform.parent.FindChild("Camera");
			mask.m_MaxXAndY = new Vector2(9999, 0);
		});
		E.Load();
		Pit pit = Find<Pit>();
		WashCar wash = Find<WashCar>();
		ColorBar bar = Find<ColorBar>();
		ExpTrain train = E.Train;
		Transform driver = train.transform.FindChild("Driver");
		// The fireworks renderer must be in render queue 4000 once loaded.
		Assert.Equal(4000, bar.m_PS.renderer.material.renderQueue);
		ColorBarItem spark = Find<ColorBarItem>();
		Assert.StartsWith("礼花0", spark.GetComponent<UISprite>().spriteName);
		// Before the train reaches it, the spark is hidden and its body kinematic.
		Assert.True(!spark.GetComponent<UISprite>().enabled && spark.rigidbody2D.isKinematic);
		E.Hold();
		Assert.True(Host.RunUntil(() => pit.m_IsPlaying, 4));
		Assert.True(Find<Mouse>().m_IsPlaying && !Find<SnowBall>().collider2D.enabled);
		// The wash slows the train to a speed rate of 0.3 within 2 s. The rate must return to 1
		// within 8 s more, after which the wash's animation and audio stop.
		Assert.True(Host.RunUntil(() => train.m_SpeedRate == 0.3f, 2));
		Assert.True(wash.Front.m_IsPlaying && wash.GetComponent<AudioSource>().isPlaying);
		Host.Run(1);
		Assert.InRange(train.m_Speed, 0.3f, 0.5f);
		Assert.True(Host.RunUntil(() => train.m_SpeedRate == 1, 8));
		Assert.False(wash.Front.m_IsPlaying || wash.GetComponent<AudioSource>().isPlaying);
		// Stopping the wash also resets the front sprite to Default_Front.
		Assert.Equal("Default_Front", wash.Front.GetComponent<UISprite>().spriteName);
		Assert.True(bar.m_PS.isPlaying);
		Assert.False(pit.m_IsPlaying);
		Assert.True(Host.RunUntil(() => E.Head.position.x > 1800 * E.Px, 3));
		// The snowball hit by the train is destroyed by the time the head passes 1800 px, so Find
		// returns null.
		Assert.Null(Find<SnowBall>());

		// From the very start of the log: mouse and snowball sounds once each, and the drop sound
		// at least once.
		string[] sounds = Sounds(0);
		Assert.Single(sounds, "sound: mouse_up on Mouse");
		Assert.Single(sounds, "sound: snowball_hit on SnowBall");
		Assert.Contains("sound: drop on Drop", sounds);
		// "sound: fireworks_" is 17 characters long, so s[17] is the character after the
		// underscore. Exactly one fireworks sound must use 1, 2 or 3 there.
		Assert.Single(sounds, s => s.StartsWith("sound: fireworks_") && "123".Contains(s[17]) && s.EndsWith(" on ColorBar"));
		// The ball must sound exactly three times as the train passes it.
		Assert.Equal(3, sounds.Count(s => s == "sound: ball on Ball"));
		// Rearranged, this says the driver's x is 25 px behind the head's x less 0.02 times the
		// head's x velocity, to four decimals.
		Assert.Equal(-25 * E.Px, driver.position.x - E.Head.position.x + E.Head.rigidbody2D.velocity.x * 0.02f, 4);
		Assert.True(Find<CloudFlow>().transform.localPosition.x < 0 && Find<Shadows>().m_Pages[0].localPosition.x < 0);
		// The camera must end between 1 and 100 units to the right of the mask.
		Assert.InRange(Camera.main.transform.localPosition.x - Find<Mask>().transform.localPosition.x, 1, 100);
	}

	[Fact]
	public void BridgesStopTheTrainMoveAndHandItBackAndTheirLightsComeOn()
	{
		E.Register(ExportType.GooglePaid, pages =>
		{
			GameObject p = pages[0];
			E.Anim<BridgeLight>("Line", p, 400).m_Type = BridgeLight.LightType.Line;
			E.Anim<BridgeLight>("Point", p, 450).m_Type = BridgeLight.LightType.Point;
			Bridge2 b2 = Make<Bridge2>("Bridge2", p, 600);
			b2.m_Root = Boot.Make("Deck", b2.gameObject);
			b2.m_Pos = b2.transform;
			Bridge3 b3 = Make<Bridge3>("Bridge3", p, 1600);
			b3.m_Root = Boot.Make("Lift", b3.gameObject);
			b3.m_Pos = b3.transform;
			b3.m_EndY = 200;
		});
		E.Load();
		BridgeLight line = Find<BridgeLight>(), point = Object.FindObjectsOfType<BridgeLight>()[1];
		// The point light starts at alpha 0. Once the train passes it reaches 255, and the line
		// light's AudioSource is removed within 1.05 s.
		Assert.Equal(0, point.GetComponent<UISprite>().alpha);
		E.Hold();
		Assert.True(Host.RunUntil(() => line.GetComponent<UISprite>().spriteName == "f1", 4));
		Assert.True(Logged("sound: bridge_light on Line") > 0);
		Host.Run(1.05f);
		Assert.Null(line.GetComponent<AudioSource>());
		Assert.Equal(255, point.GetComponent<UISprite>().alpha);

		Bridge2 b2 = Find<Bridge2>();
		// Bridge2 takes control with a brake squeal. The train must stop no more than 150 px past
		// the bridge mark.
		Assert.True(Host.RunUntil(() => E.Train.m_State == ExpTrain.State.LostControl, 3));
		Assert.True(Logged("sound: brake-squeel") > 0);
		float x = AtRestPast(b2.m_Pos, 1);
		Assert.True(Host.RunUntil(() => E.Train.m_State == ExpTrain.State.InPlayerControl, 2));
		// On hand-back the train's front must be at most 2 px right of its resting x.
		Assert.InRange(E.Train.m_RightPos.position.x - x, 0, 2 * E.Px);
		Host.Step();
		Assert.True(Logged("sound: bridge_down on Bridge2") > 0);
		// One step after hand-back, the deck is at m_EndQua and the train drives Forward.
		Assert.Equal(b2.m_EndQua, b2.m_Root.transform.localRotation);
		Assert.Equal(ExpTrain.DriveState.Forward, E.Train.m_DriveState);

		Bridge3 b3 = Find<Bridge3>();
		// Bridge3 lifts the train: it is parented to the lift 0.2 s after the finger is released.
		// After 1.9 s more, lift and camera offset are both at y 200 and the train is back under
		// m_TrainRoot.
		Assert.True(Host.RunUntil(() => Logged("sound: bridge_updown on Bridge3") > 0, 5));
		Assert.Equal(ExpTrain.State.LostControl, E.Train.m_State);
		Host.FingerUp(0, Vector2.zero);
		Host.Run(0.2f);
		Assert.Same(b3.m_Root.transform, E.Train.transform.parent);
		x = AtRestPast(b3.m_Pos, 1);
		Host.Run(1.9f);
		Assert.Equal(200, b3.m_Root.transform.localPosition.y);
		Assert.Equal(200, E.Ms.m_Camera.m_TargetOffset.y);
		Assert.Same(E.Ms.m_TrainRoot.transform, E.Train.transform.parent);
		Assert.True(E.Head.position.y > 180 * E.Px);
		Assert.Equal(ExpTrain.State.InPlayerControl, E.Train.m_State);
		Assert.InRange(E.Train.m_RightPos.position.x - x, -2 * E.Px, 2 * E.Px);

		// Holding at -100 drives the train back. With direction -1, AtRestPast then checks the
		// rest point left of the mark, and the lift comes back down to 0.
		E.Hold(-100);
		Assert.True(Host.RunUntil(() => E.Train.m_State == ExpTrain.State.LostControl, 3));
		Host.FingerUp(0, Vector2.zero);
		x = AtRestPast(b3.m_Pos, -1);
		Host.Run(2.05f);
		Assert.Equal(0, b3.m_Root.transform.localPosition.y);
		Assert.True(E.Head.position.y < 20 * E.Px);
		Assert.Equal(ExpTrain.State.InPlayerControl, E.Train.m_State);
		Assert.InRange(E.Train.m_RightPos.position.x - x, -2 * E.Px, 2 * E.Px);
	}

	/// <summary>Waits a second for the stopped train to come to rest, with its front at most 150 px past the bridge's mark in the direction.</summary>
	static float AtRestPast(Transform mark, int direction)
	{
		// One second to stop, then one more step in which the front may move at most a tenth of a
		// pixel. Example: mark at 1600 px, direction -1 and front at 1500 px give (1500 - 1600) *
		// -1 = 100, inside 0 to 150 px.
		Host.Run(1);
		float x = E.Train.m_RightPos.position.x;
		Host.Step();
		Assert.InRange(E.Train.m_RightPos.position.x - x, -E.Px / 10, E.Px / 10);
		Assert.InRange((x - mark.position.x) * direction, 0, 150 * E.Px);
		return x;
	}

	[Fact]
	public void SceneryMovesByItself()
	{
		E.Register(ExportType.GooglePaid, pages =>
		{
			GameObject p = pages[0];
			E.Anim<Dolphin>("Dolphin", p, 0);
			Make<CloudMove>("Cloud", p, 2040);
			E.Sprite("Ripple", Make<Wave>("Wave", p).gameObject, 0, "f0", typeof(WaveItem));
			E.Sprite("Puff", p, 0, "f0", typeof(SmokeParticle));
			TimeChange clock = Make<TimeChange>("Clock", p);
			UISprite[] digits = Enumerable.Range(0, 4).Select(i => E.Sprite("Digit", clock.gameObject, 0).GetComponent<UISprite>()).ToArray();
			clock.m_Hour1 = digits[0]; clock.m_Hour2 = digits[1]; clock.m_Minute1 = digits[2]; clock.m_Minute2 = digits[3];
			Make<SetGCenter>("Body", p).m_GCenter = new Vector2(1, 2);
			ParticleRenser stars = Boot.Make("Stars", p, typeof(ParticleSystem), typeof(ParticleRenser)).GetComponent<ParticleRenser>();
			stars.m_RQ = (ParticleSystemRenderer)stars.GetComponent<Renderer>();
			stars.m_RenderQueue = 3500;
		});
		// The time is read both before and after loading, so a minute turning over during E.Load
		// still matches one of the two.
		string before = DateTime.Now.ToString("HHmm");
		E.Load();
		TimeChange clock = Find<TimeChange>();
		Assert.Contains(clock.m_Hour1.spriteName + clock.m_Hour2.spriteName + clock.m_Minute1.spriteName + clock.m_Minute2.spriteName,
			new[] { before, DateTime.Now.ToString("HHmm") });
		Assert.Equal(new Vector2(1, 2), Find<SetGCenter>().rigidbody2D.centerOfMass);
		Assert.Equal(3500, Find<ParticleRenser>().m_RQ.material.renderQueue);

		SmokeParticle puff = Find<SmokeParticle>();
		// After 1.2 s the puff has risen, grown and partly faded. It is destroyed 0.3 s later.
		Host.Run(1.2f);
		Assert.True(puff.transform.localPosition.y > 0 && puff.transform.localScale.x > 1);
		Assert.InRange(puff.GetComponent<UISprite>().alpha, 0.1f, 0.9f);
		Host.Run(0.3f);
		Assert.False(puff);

		Transform cloud = Find<CloudMove>().transform;
		// The cloud starts at 2040. When it first goes below 0, within 3 s, it must lie between
		// -2048 and -2000.
		Assert.True(Host.RunUntil(() => cloud.localPosition.x < 0, 3));
		Assert.InRange(cloud.localPosition.x, -2048, -2000);
		Assert.True(Host.RunUntil(() => Find<Dolphin>().m_IsPlaying, 8));

		Transform wave = Find<Wave>().transform;
		// Passing true includes inactive children, so the ripple is found while it is still
		// hidden.
		GameObject ripple = wave.GetComponentsInChildren<WaveItem>(true)[0].gameObject;
		// Within 13 s the ripple appears at alpha 0 and fades in to 1 over 1.1 s. By then the wave
		// has moved left, and the ripple hides again within 3.6 s.
		Assert.True(Host.RunUntil(() => ripple.activeSelf, 13));
		Assert.Equal(0, ripple.GetComponent<UISprite>().alpha);
		Host.Run(1.1f);
		Assert.Equal(1, ripple.GetComponent<UISprite>().alpha);
		Assert.True(wave.localPosition.x < 0);
		Assert.True(Host.RunUntil(() => !ripple.activeSelf, 3.6f));
	}
}
