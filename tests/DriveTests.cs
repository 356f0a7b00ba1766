// Driving, and the experience scene and train prefab that the plot and prop tests share.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The scene "E_Forest": a UI root (2/768) with the main camera (CameraFollow, CameraScale, the lever
/// Complete), three pages 2048 px apart, the train root and MS_Expresience; and the train prefab
/// "Train/Car Train", whose coaches hang on the head (the stand-in's joints don't swing) and whose head's
/// drag brings the train to rest about 120 px after its force is gone.
/// </summary>
internal static class E
{
	/// <summary>
	/// One UI pixel is 2/768 world units, so 150 * Px is 150 UI pixels in world space.
	/// </summary>
	public const float Px = 2f / 768;
	/// <summary>
	/// Register fills this with frames f0–f2, b0–b1 and c0–c2; Sprite and Anim use it, so Register
	/// must run before either.
	/// </summary>
	public static UIAtlas Atlas;

	/// <summary>
	/// The cast throws while another kind of MgrScene is current, so Ms, Train and Head need
	/// E_Forest loaded.
	/// </summary>
	public static MS_Expresience Ms { get { return (MS_Expresience)App.Mgr.MgrScene; } }
	public static ExpTrain Train { get { return Ms.m_ExpTrain; } }
	public static Transform Head { get { return Train.m_Parts.m_Head.transform; } }

	/// <summary>
	/// Registers Loading, a plain Title, the clips, the atlas, a BG prefab, the train prefab and
	/// then E_Forest. If props is given, it runs on the three pages each time the scene is built,
	/// so tests can place objects on them.
	/// </summary>
	public static void Register(ExportType type, Action<GameObject[]> props = null)
	{
		Boot.AppPrefab(type);
		Scenes.Loading();
		Host.Scene("Title", () => Boot.Make("Title", null));
		Boot.Clips(("forest_loop train_loop train_arrival brake-squeel brakes-air train-steam train-complete-alert track_change "
			+ "bleeps_loop bridge_change crane_forest crane_harbor ship_horn helicopters_loop ballon_break chair_wood chair_open "
			+ "touch_elk door mouse_up rabbit_jump ship_water snowball_hit car_washing_loop fireworks_1 fireworks_2 fireworks_3 "
			+ "bridge_down bridge_updown bridge_light drop ball").Split(' '));
		Atlas = Boot.Atlas("Props", "f0", "f1", "f2", "b0", "b1", "c0", "c1", "c2");
		// BG becomes the scene's Prefab_BG; the drive test later finds its clone under the camera.
		GameObject bg = Host.Prefab(null, () => Boot.Make("BG", null, typeof(UISprite)));
		TrainPrefab();
		Host.Scene("E_Forest", () =>
		{
			GameObject root = Scenes.UIRoot();
			GameObject cam = root.transform.FindChild("Camera").gameObject;
			CameraFollow follow = cam.AddComponent<CameraFollow>();
			cam.AddComponent<CameraScale>();
			// The camera follows at scale 0.5 and is clamped at x 1200, which the drive test sees
			// as the camera's final x.
			follow.m_TargetScale = 0.5f;
			follow.m_MaxXAndY = new Vector2(1200, 0);
			// Page i sits at x = 2048 * i, which gives 0, 2048 and 4096.
			GameObject[] pages = Enumerable.Range(0, 3).Select(i => Boot.Make("Page" + i, root, new Vector3(2048 * i, 0, 0))).ToArray();
			MS_Expresience ms = Boot.Make("MS", null, typeof(MS_Expresience)).GetComponent<MS_Expresience>();
			ms.Prefab_BG = bg;
			ms.m_BackgroundAudio = "forest_loop";
			ms.m_Pages = pages;
			ms.m_TrainRoot = Boot.Make("TrainRoot", root);
			ms.m_Camera = follow;
			ms.m_Complete = Boot.Make("Complete", cam, typeof(Complete)).GetComponent<Complete>();
			// The lever is a 100x100 non-trigger box 400 units below Complete; Pull moves it by
			// sending drag messages.
			ms.m_Complete.m_Pull = Box(Boot.Make("Pull", ms.m_Complete.gameObject, new Vector3(0, -400, 0), typeof(Animator)), 100, 100, false);
			if (props != null) props(pages);
		});
	}

	static void TrainPrefab()
	{
		// Three coach prefabs with sprites c0, c1 and c2. The drive test shows that CoachList {2,
		// 0, 1} gives coaches c2, c0 and c1.
		GameObject[] coaches = Enumerable.Range(0, 3).Select(i => Host.Prefab(null, () =>
		{
			GameObject c = Sprite("Coach", null, 0, "c" + i);
			c.tag = "ExpTrain";
			return c;
		})).ToArray();
		Host.Prefab("Train/Car Train", () =>
		{
			GameObject go = Boot.Make("Car Train", null, typeof(ExpTrain));
			ExpTrain train = go.GetComponent<ExpTrain>();
			GameObject head = Box(Boot.Make("Head", go, new Vector3(300, 0, 0), typeof(Rigidbody2D)), 200, 100, false);
			head.tag = "ExpTrain";
			// Mass 25000 and drag 5 set how far the head coasts once its force is gone.
			head.rigidbody2D.mass = 25000;
			head.rigidbody2D.drag = 5;
			Boot.Make("Wheel", head, typeof(Wheel));
			Boot.Make("Driver", go, new Vector3(250, 30, 0), typeof(Rock)).GetComponent<Rock>().m_Target = head.transform;
			train.m_RightPos = Boot.Make("Right", head, new Vector3(100, 0, 0)).transform;
			train.m_Smokes = new[] { Boot.Make("Smoke", head, typeof(ParticleSystem)).particleSystem };
			train.m_FireStars = new[] { Boot.Make("FireStar", head, typeof(ParticleSystem)).particleSystem };
			train.m_DownSmoke = Boot.Make("DownSmoke", head, typeof(ParticleSystem)).particleSystem;
			train.m_CoachPrefabs = coaches;
			ExpCoach[] c = new ExpCoach[3];
			ExpHinge[] h = new ExpHinge[3];
			// back starts 100 left of the head. Each hinge joins the current back point to a point
			// 100 right of its coach, and then back moves to 100 left of that coach, chaining
			// head, coach 0, coach 1 and coach 2.
			Transform back = Boot.Make("Back", head, new Vector3(-100, 0, 0)).transform;
			for (int i = 0; i < 3; i++)
			{
				// Coach i sits at -250 * (i + 1) on the head, that is -250, -500 and -750.
				// Kinematic, so physics does not move it.
				GameObject coach = Boot.Make("Coach" + i, head, new Vector3(-250 * i - 250, 0, 0), typeof(Rigidbody2D), typeof(ExpCoach));
				coach.rigidbody2D.isKinematic = true;
				c[i] = coach.GetComponent<ExpCoach>();
				c[i].m_CoachMain = coach;
				c[i].m_CoachRock = Boot.Make("Rock", coach);
				c[i].m_CoachPos = Boot.Make("Pos", coach, new Vector3(0, 20, 0)).transform;
				h[i] = Boot.Make("Hinge" + i, head, typeof(ExpHinge)).GetComponent<ExpHinge>();
				h[i].m_FrontTar = back;
				h[i].m_BackTar = Boot.Make("Front", coach, new Vector3(100, 0, 0)).transform;
				back = Boot.Make("Back", coach, new Vector3(-100, 0, 0)).transform;
			}
			ExpTrain.TrainParts p = train.m_Parts;
			p.m_Head = head;
			p.m_Coach0 = c[0]; p.m_Coach1 = c[1]; p.m_Coach2 = c[2];
			p.m_Hinge0 = h[0]; p.m_Hinge1 = h[1]; p.m_Hinge2 = h[2];
			return go;
		});
	}

	public static GameObject Sprite(string name, GameObject parent, float x, string sprite = "f0", params Type[] types)
	{
		// UISprite comes first, followed by any extra component types.
		GameObject go = Boot.Make(name, parent, new Vector3(x, 0, 0), new[] { typeof(UISprite) }.Concat(types).ToArray());
		go.GetComponent<UISprite>().atlas = Atlas;
		go.GetComponent<UISprite>().spriteName = sprite;
		return go;
	}

	/// <summary>A sprite animation over the frames "f0" to "f2" (or the prefix's) at x on the parent.</summary>
	public static T Anim<T>(string name, GameObject parent, float x, string prefix = "f") where T : SpriteAnimation
	{
		// Only the local x is set; y and z stay 0.
		T anim = (T)Boot.Anim(name, parent, Atlas, prefix, typeof(T));
		anim.transform.localPosition = new Vector3(x, 0, 0);
		return anim;
	}

	public static GameObject Box(GameObject go, float width = 100, float height = 600, bool trigger = true)
	{
		Boot.Box(go, width, height, trigger);
		return go;
	}

	/// <summary>Loads the scene at once, without Loading.</summary>
	public static void Load()
	{
		Application.LoadLevel("E_Forest");
		Host.Step(2);
	}

	/// <summary>Loads the scene through Loading, as the game does, until the train is ready to drive.</summary>
	public static void Enter()
	{
		App.Mgr.MgrData.m_LoadingLevelName = "E_Forest";
		Application.LoadLevel("Loading");
		// The train_loop sound on the clone marks the train as ready to drive; the wait lasts at
		// most 5 s.
		Host.RunUntil(() => Host.Log.Contains("sound: train_loop (loop) on Car Train(Clone)"), 5);
	}

	public static Vector2 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	/// <summary>Lifts finger 0 if down, then holds it dx screen pixels ahead of hinge 0 (behind when negative).</summary>
	public static void Hold(float dx = 100)
	{
		// Offsets are in screen pixels from hinge 0 at the moment of the call; dx = -100 puts the
		// finger 100 px behind it, which backs the train.
		Vector2 at = Screen(Train.m_Parts.m_Hinge0.transform.position) + new Vector2(dx, 0);
		// Lifting the old finger first makes each Hold a fresh press instead of a second touch.
		if (FingerGestures.Touches.Count > 0) Host.FingerUp(0, at);
		Host.FingerDown(0, at);
	}

	/// <summary>Drags the lever of Complete down by dy, lets it go and waits for the plot to hand the train back.</summary>
	public static void Pull(float dy = -300)
	{
		Host.Send(Ms.m_Complete.m_Pull, "OnDrag", new Vector2(0, dy));
		Host.Send(Ms.m_Complete.m_Pull, "OnDragEnd");
		Host.Run(3.1f);
	}
}

public class DriveTests : GameTest
{
	[Fact]
	public void FingerAheadDrivesTheChosenTrainThroughThePagesToTheDestinationAndTitleLoads()
	{
		E.Register(ExportType.GooglePaid, pages => E.Box(Boot.Make("Destination", pages[1], typeof(Destination)), 100, 800));
		// Order 2, 0, 1 must show as sprites c2, c0 and c1 on coaches 0 to 2.
		App.Mgr.MgrData.CoachList = new[] { 2, 0, 1 };
		E.Enter();
		ExpTrain train = E.Train;
		Transform cam = Camera.main.transform;
		Assert.Same(E.Ms.m_TrainRoot.transform, train.transform.parent);
		Assert.Equal(new[] { "c2", "c0", "c1" }, new[] { train.m_Parts.m_Coach0, train.m_Parts.m_Coach1, train.m_Parts.m_Coach2 }
			.Select(c => c.m_CoachRock.GetComponentInChildren<UISprite>().spriteName));
		Assert.NotNull(cam.FindChild("BG(Clone)"));
		// -125 is the midpoint of the head's back point at -100 and coach 0's front at -250 + 100
		// = -150.
		Assert.Equal(-125, train.m_Parts.m_Hinge0.transform.localPosition.x, 3);
		Assert.Equal(new[] { true, false, false }, E.Ms.m_Pages.Select(p => p.activeSelf));
		Assert.True(Logged("sound: forest_loop (loop) on MS") > 0);
		AudioSource engine = train.GetComponent<AudioSource>();
		Assert.Equal(3, train.m_Smokes[0].emissionRate);
		Assert.Equal(0, engine.pitch);

		float x = E.Head.position.x;
		// A finger behind hinge 0 puts the train into Back and moves the head left within 0.2 s.
		E.Hold(-100);
		Host.Run(0.2f);
		Assert.Equal(ExpTrain.DriveState.Back, train.m_DriveState);
		Assert.True(E.Head.position.x < x);

		E.Hold();
		Host.Run(2.5f);
		Assert.True(E.Head.position.x > x);
		Assert.InRange(train.m_Speed, 0.1f, 1.5f);
		Assert.Equal(8, train.m_Smokes[0].emissionRate);
		// While driving, pitch follows 1.4 - 0.3 * speed; for example, speed 1 gives 1.1.
		Assert.Equal(1.4f - 0.3f * train.m_Speed, engine.pitch, 4);
		// The camera aims at half the head's local x and closes 2% of the gap per step; with camX
		// 100 and gap 60, the next x is 101.2.
		float camX = cam.localPosition.x, gap = E.Head.localPosition.x / 2 - camX;
		Host.Step();
		Assert.True(gap > 50);
		Assert.Equal(camX + gap * 0.02f, cam.localPosition.x, 3);

		Assert.True(train.m_Speed > 0.5f && train.m_Force > 20000);
		x = E.Head.position.x;
		// Reversing at speed > 0.5 and force > 20000 brakes the train. The squeal and air sounds
		// are logged at once, and the sparks and down smoke play from the next step.
		E.Hold(-100);
		Assert.True(Logged("sound: brake-squeel on FireStar") > 0 && Logged("sound: brakes-air on DownSmoke") > 0);
		Host.Step();
		Assert.True(train.m_FireStars[0].isPlaying && train.m_DownSmoke.isPlaying);
		Assert.True(Host.RunUntil(() => E.Head.rigidbody2D.isKinematic, 1));
		// Within 1 s the head goes kinematic, having moved forward no more than 150 UI pixels.
		Assert.InRange(E.Head.position.x - x, 0, 150 * E.Px);
		x = E.Head.position.x;
		Host.Run(0.6f);
		Assert.Equal(x, E.Head.position.x);
		Assert.True(train.m_FireStars[0].isStopped);
		Assert.Equal(0, train.m_Speed);
		Assert.Equal(3, train.m_Smokes[0].emissionRate);
		Assert.Equal(0, engine.pitch);

		E.Hold();
		// Page 1 activates during the drive. By then half the head's local x is past 1024, and
		// only pages 0 and 1 are active.
		Assert.True(Host.RunUntil(() => E.Ms.m_Pages[1].activeSelf, 5));
		Assert.Equal(1, E.Ms.m_CurrentPage);
		Assert.True(E.Head.localPosition.x / 2 > 1024 && E.Ms.m_Pages[0].activeSelf && !E.Ms.m_Pages[2].activeSelf);
		// After the page change the force settles at 200000, with emission 5 and pitch 0.95, and
		// the camera sits at its 1200 clamp.
		Assert.True(Host.RunUntil(() => train.m_Force == 200000, 3));
		Assert.Equal(ExpTrain.State.InPlayerControl, train.m_State);
		Assert.Equal(5, train.m_Smokes[0].emissionRate);
		Assert.Equal(0.95f, engine.pitch);
		Assert.Equal(1200, cam.localPosition.x);
		Assert.NotEqual(Quaternion.identity, E.Head.FindChild("Wheel").localRotation);

		// Reaching the Destination box on page 1 takes control from the player. 2.5 s later the
		// head stands still, and Loading has not yet started.
		Assert.True(Host.RunUntil(() => Logged("sound: train_arrival") > 0, 3));
		Assert.Equal(ExpTrain.State.InSystemControl, train.m_State);
		Host.Run(2.5f);
		Assert.Equal(0, E.Head.rigidbody2D.velocity.x);
		// -1 means no Loading has been logged since the arrival. Within 4.5 s Title is added, and
		// the Loading load is then found after the arrival.
		Assert.Equal(-1, Logged("scene loaded: Loading", Logged("sound: train_arrival")));
		Assert.True(Host.RunUntil(() => Logged("scene added: Title") > 0, 4.5f));
		Assert.True(Logged("scene loaded: Loading", Logged("sound: train_arrival")) > 0);
	}

	[Fact]
	public void BackingOverAPageBoundaryBringsThePageBackAndItsCPSLSetsTheSmokeQueue()
	{
		E.Register(ExportType.GooglePaid, pages =>
		{
			// Pages 0 and 1 move left to -900 and -850, so the train starts on page 1 and reaches
			// page 2 within 3 s.
			pages[0].transform.localPosition = new Vector3(-900, 0, 0);
			pages[1].transform.localPosition = new Vector3(-850, 0, 0);
			// When page 0 becomes current again, its CPSL value 3200 goes to the smoke, and the
			// fire stars get one more, 3201.
			Boot.Make("Tunnel", pages[0], typeof(CPSL)).GetComponent<CPSL>().PSRQ = 3200;
		});
		E.Load();
		Assert.Equal(1, E.Ms.m_CurrentPage);
		E.Hold();
		Assert.True(Host.RunUntil(() => E.Ms.m_CurrentPage == 2, 3));
		Assert.False(E.Ms.m_Pages[0].activeSelf);
		// Lifting the finger and waiting 1.5 s comes before backing.
		Host.FingerUp(0, Vector2.zero);
		Host.Run(1.5f);
		E.Hold(-100);
		Assert.True(Host.RunUntil(() => E.Ms.m_CurrentPage == 1, 3));
		Assert.True(E.Ms.m_Pages[0].activeSelf && !E.Ms.m_Pages[2].activeSelf);
		Assert.Equal(3200, E.Train.m_Smokes[0].renderer.material.renderQueue);
		Assert.Equal(3201, E.Train.m_FireStars[0].renderer.material.renderQueue);
	}

	[Fact]
	public void FreeBuildLockedExperienceTakesControlWithTheUnlockViewUntilAPurchase()
	{
		E.Register(ExportType.GoogleFree);
		// In this free build the experience is locked. About 3 s after Enter, UnlockView appears
		// under the main camera and the train has LostControl.
		Scenes.Locks();
		E.Enter();
		Host.Run(2.9f);
		Assert.Null(Object.FindObjectOfType<UnlockView>());
		Host.Run(0.2f);
		Assert.Same(Camera.main.transform, Object.FindObjectOfType<UnlockView>().transform.parent);
		Assert.Equal(ExpTrain.State.LostControl, E.Train.m_State);
		float x = E.Head.position.x;
		// While locked, a hold ahead leaves the head where it is.
		E.Hold();
		Host.Run(1);
		Assert.Equal(x, E.Head.position.x);

		// PaySuccess "true" on MgrUnlock sets experience 0 unlocked; one step later the view is
		// gone and the player drives again.
		Host.Send(App.Mgr.MgrUnlock.gameObject, "PaySuccess", "true");
		Host.Step();
		Assert.Null(Object.FindObjectOfType<UnlockView>());
		Assert.True(App.Mgr.MgrData.m_ExpUnlock[0]);
		Assert.Equal(ExpTrain.State.InPlayerControl, E.Train.m_State);
		E.Hold();
		Host.Run(1);
		Assert.True(E.Head.position.x > x);
	}
}
