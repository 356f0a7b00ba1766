// From Title through SelectTrain and a design scene to an experience scene.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests : GameTest
{
	/// <summary>
	/// Registers every scene this file visits. Each design scene name builds Design, and each
	/// experience name builds an object carrying only MgrScene.
	/// </summary>
	static void Register(ExportType type)
	{
		Boot.Register(type);
		Scenes.Loading();
		Scenes.Locks();
		Boot.Clips("train_select_loop", "train-locomotive", "touch-train", "confirm", "train-back", "train-complete-alert",
			"train-steam", "slide-whistle-up", "schoolbus_loop", "press_train");
		Host.Scene("SelectTrain", SelectTrain);
		Host.Scene("SelectExperience", SelectExperience);
		// Every Type_DesignScene name uses the same Design builder, so D_Farm and D_Car differ
		// only in their type and lock state.
		foreach (string name in Enum.GetNames(typeof(Type_DesignScene))) Host.Scene(name, Design);
		foreach (string name in Enum.GetNames(typeof(Type_ExperienceScene)))
			Host.Scene(name, () => Boot.Make(name, null, typeof(MgrScene)));
	}

	static void SelectTrain()
	{
		GameObject root = Scenes.UIRoot();
		// One TrainButton per design type, each with a 200x100 box on its train sprite to receive
		// presses.
		foreach (Type_DesignScene type in Enum.GetValues(typeof(Type_DesignScene)))
		{
			TrainButton b = Boot.Make("Button" + type, root, typeof(TrainButton)).GetComponent<TrainButton>();
			b.m_Train = Boot.Make("Train", b.gameObject, typeof(UISprite));
			Boot.Box(b.m_Train, 200, 100);
			b.m_Lock = Boot.Make("Lock", b.gameObject, typeof(UISprite));
			b.m_Particle = Boot.Make("Smoke", b.gameObject, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			b.m_TrainType = type;
		}
		Boot.Make("MS_SelectTrain", null, typeof(MS_SelectTrain));
	}

	static void SelectExperience()
	{
		GameObject root = Scenes.UIRoot();
		UIAtlas atlas = Boot.Atlas("ExpAtlas", "exp_0", "exp_1");
		foreach (Type_ExperienceScene type in Enum.GetValues(typeof(Type_ExperienceScene)))
		{
			ExperienceButton b = Boot.Make("Button" + type, root, typeof(ExperienceButton)).GetComponent<ExperienceButton>();
			// Frames exp_0 and exp_1 with a 0.5 s delay start at alpha 0, so each button animates
			// in; the tests wait 1.2 s for that.
			SpriteAnimation anim = Boot.Anim("Exp", b.gameObject, atlas, "exp_");
			anim.m_Delay = 0.5f;
			anim.GetComponent<UISprite>().alpha = 0;
			b.m_Button = anim.gameObject;
			Boot.Box(b.m_Button, 200, 200);
			b.m_Point = Boot.Make("Point", b.gameObject, typeof(UISprite));
			b.m_Lock = Boot.Make("Lock", b.gameObject, typeof(UISprite));
			b.m_Experence = type;
		}
		Boot.Make("MS_SelectExperience", null, typeof(MS_SelectExperience));
	}

	static void Design()
	{
		GameObject root = Scenes.UIRoot();
		UIAtlas atlas = Boot.Atlas("TrainAtlas", "coach");
		// Six coach prefabs and four coach positions at x 100, -100, -300 and -500, with three
		// hinges at 200, 0 and -200, each paired with a Range object.
		DesignTrain train = Boot.Make("Train", root, new Vector3(0, 100, 0), typeof(DesignTrain)).GetComponent<DesignTrain>();
		train.m_Coachs = new GameObject[6];
		for (int i = 0; i < 6; i++)
			train.m_Coachs[i] = Host.Prefab(null, () =>
			{
				GameObject go = Boot.Make("Coach" + i, null, typeof(Coach));
				Boot.Box(go, 150, 80);
				UISprite sprite = Boot.Make("Sprite", go, typeof(UISprite)).GetComponent<UISprite>();
				sprite.atlas = atlas;
				sprite.spriteName = "coach";
				go.GetComponent<Coach>().m_CoachSprite = sprite;
				return go;
			});
		train.m_HeadPos = Boot.Make("Head", train.gameObject, new Vector3(300, 0, 0));
		train.m_CoachPoses = new DesignTrain.CoachPos[4];
		train.m_HingePoses = new DesignTrain.HingePos[3];
		train.m_Ranges = new GameObject[3];
		for (int i = 0; i < 4; i++)
		{
			train.m_CoachPoses[i] = new DesignTrain.CoachPos { m_Transform = Boot.Make("Pos" + i, train.gameObject, new Vector3(100 - 200 * i, 0, 0)).transform };
			// The fourth position has no hinge or range after it, so the loop stops there.
			if (i == 3) break;
			GameObject hinge = Boot.Make("Hinge" + i, train.gameObject, new Vector3(200 - 200 * i, 0, 0), typeof(UISprite));
			train.m_HingePoses[i] = new DesignTrain.HingePos { m_Transform = hinge.transform, m_Higne = hinge.GetComponent<UISprite>() };
			train.m_Ranges[i] = Boot.Make("Range" + i, train.gameObject);
		}
		Bag bag = Boot.Make("Bag", root, new Vector3(0, -250, 0), typeof(Bag)).GetComponent<Bag>();
		Boot.Box(bag.gameObject, 1600, 200);
		bag.m_Items = new Bag.Item[6];
		for (int i = 0; i < 6; i++)
			bag.m_Items[i] = new Bag.Item { m_Transform = Boot.Make("Item" + i, bag.gameObject, new Vector3(180 * i - 450, 0, 0)).transform };
		Complete complete = Boot.Make("Complete", root, new Vector3(400, 300, 0), typeof(Complete)).GetComponent<Complete>();
		complete.m_Pull = Boot.Make("Pull", complete.gameObject, new Vector3(0, -400, 0), typeof(Animator));
		Boot.Box(complete.m_Pull, 100, 300);
		// The background takes drags on a 2000x768 box and moves the three layer transforms.
		DragBG bg = Boot.Make("BG", root, typeof(DragBG)).GetComponent<DragBG>();
		Boot.Box(bg.gameObject, 2000, 768);
		bg.m_BG_Far = Boot.Make("Far", root).transform;
		bg.m_BG_Middle = Boot.Make("Middle", root).transform;
		bg.m_BG_Near = Boot.Make("Near", root).transform;
		MS_Design scene = Boot.Make("MS_Design", null, typeof(MS_Design)).GetComponent<MS_Design>();
		scene.m_DesignTrain = train;
		scene.m_Bag = bag;
		scene.m_Complete = complete;
		scene.m_TrainAtlas = atlas;
	}

	static bool Reach(string scene, float seconds)
	{
		// from is the last index at the time of the call. Logged searches after it, and the > from
		// check also rejects -1, so a scene added earlier in the test does not count.
		int from = Host.Log.Count - 1;
		return Host.RunUntil(() => Logged("scene added: " + scene, from) > from, seconds);
	}

	static void Enter(string scene)
	{
		// Loading reads this name and adds that scene; one more step follows before the caller
		// inspects it.
		App.Mgr.MgrData.m_LoadingLevelName = scene;
		Application.LoadLevel("Loading");
		Assert.True(Reach(scene, 2));
		Host.Step();
	}

	static void Drag(Component c, Vector3 to)
	{
		// The world distance becomes a screen delta, sent as four quarter drags between press and
		// release; the 0.3 s that follows lets the drop finish.
		Vector2 d = Camera.main.WorldToScreenPoint(to) - Camera.main.WorldToScreenPoint(c.transform.position);
		Host.Send(c.gameObject, "OnPress", true);
		for (int i = 0; i < 4; i++) Host.Send(c.gameObject, "OnDrag", d * 0.25f);
		Host.Send(c.gameObject, "OnPress", false);
		Host.Run(0.3f);
	}

	/// <summary>
	/// A lock counts as shown only when it is active in the hierarchy and its sprite alpha is above
	/// 0.
	/// </summary>
	static bool Shown(GameObject go) { return go.activeInHierarchy && go.GetComponent<UISprite>().alpha > 0; }

	[Fact]
	public void TitleAnimatesInMovesTheLayersAndPlayGoesThroughLoadingToSelectTrain()
	{
		Register(ExportType.GoogleFree);
		Application.LoadLevel("Title");
		Host.Step(2);
		MS_Title title = Object.FindObjectOfType<MS_Title>();
		Host.Run(1.1f);
		Assert.True(title.m_TitleEn.activeSelf && !title.m_TitleCn.activeSelf);
		Assert.Contains("Appear", title.m_Title1.GetComponent<Animator>().played);
		Assert.Contains("Appear", title.m_Play.GetComponent<Animator>().played);
		Host.Run(1.5f);
		Assert.All(title.m_Builder, b => Assert.True(b.activeSelf));
		// After 2.6 s, the far layer's first child is between 100 and 101 on x, and the near
		// layer's is between 500 and 501.
		float far = title.m_Far.transform.GetChild(0).localPosition.x, near = title.m_Ner.transform.GetChild(0).localPosition.x;
		Assert.True(100 < far && far < 101 && 500 < near && near < 501);
		Host.Send(title.m_Play, "OnPress", true);
		// The press sets the target to SelectTrain at once; the Loading load follows within 2.4 s.
		Assert.True(Logged("sound: train-whistle on Play") >= 0);
		Assert.Equal("SelectTrain", App.Mgr.MgrData.m_LoadingLevelName);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Loading", 2.4f));
		Assert.True(Reach("SelectTrain", 1));
		Host.Step();
		Assert.True(Object.FindObjectOfType<MS_SelectTrain>().GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void TitleInChineseShowsTheChineseTitleWordByWord()
	{
		Register(ExportType.GoogleFree);
		// With Chinese as the system language, m_TitleCn is shown. Its word animations run in
		// order, with train and builder 0.6 s after the first word.
		Host.Language = SystemLanguage.Chinese;
		Application.LoadLevel("Title");
		Host.Step(2);
		MS_Title title = Object.FindObjectOfType<MS_Title>();
		Assert.True(title.m_TitleCn.activeSelf && !title.m_TitleEn.activeSelf);
		Host.Run(1.1f);
		Assert.Contains("Word", title.m_TitleWord.GetComponent<Animator>().played);
		Assert.Empty(title.m_TitleBuilder.GetComponent<Animator>().played);
		Host.Run(0.6f);
		Assert.Contains("Word", title.m_TitleTrain.GetComponent<Animator>().played);
		Assert.Contains("Word", title.m_TitleBuilder.GetComponent<Animator>().played);
	}

	[Fact]
	public void LockedTrainsAreGreyAndAPressLoadsItsDesignSceneOnce()
	{
		Register(ExportType.GoogleFree);
		Enter("SelectTrain");
		TrainButton[] buttons = Object.FindObjectsOfType<TrainButton>();
		foreach (TrainButton b in buttons)
		{
			// Only D_Farm and D_Mineral start unlocked in this build. Locked buttons show the lock
			// and a grey train.
			bool locked = b.m_TrainType != Type_DesignScene.D_Farm && b.m_TrainType != Type_DesignScene.D_Mineral;
			Assert.Equal(locked, b.m_Lock.activeSelf);
			Assert.Equal(locked ? Color.gray : Color.white, b.m_Train.GetComponent<UISprite>().color);
		}
		Host.Send(buttons[2].m_Train, "OnPress", true);
		// The second press is ignored: the selection stays D_Farm, and only D_Farm's smoke plays.
		Host.Send(buttons[5].m_Train, "OnPress", true);
		Assert.Equal(Type_DesignScene.D_Farm, App.Mgr.MgrData.m_SelestDesignScene);
		Assert.True(buttons[2].m_Particle.isPlaying && !buttons[5].m_Particle.isPlaying);
		Assert.True(Logged("sound: train-locomotive on ButtonD_Farm") >= 0);
		Assert.True(Reach("D_Farm", 4));
	}

	[Fact]
	public void LocksFollowTheBuildAndTheUnlockState()
	{
		Register(ExportType.GoogleFree);
		App.Mgr.MgrData.m_TrainUnlock[1] = true;
		App.Mgr.MgrData.m_ExpUnlock[1] = true;
		// Every build is checked with index 1 unlocked. Builds whose names end in Free, and
		// ApplePay, lock index 0; the others leave it open.
		foreach (ExportType type in Enum.GetValues(typeof(ExportType)))
		{
			App.Mgr._ExportType = type;
			bool free = type.ToString().EndsWith("Free") || type == ExportType.ApplePay;
			Enter("SelectTrain");
			TrainButton[] trains = Object.FindObjectsOfType<TrainButton>();
			Assert.True(Shown(trains[0].m_Lock) == free && !Shown(trains[1].m_Lock), type + " train");
			Enter("SelectExperience");
			// The 1.2 s wait lets the experience buttons finish animating in, since Shown needs
			// alpha above 0.
			Host.Run(1.2f);
			ExperienceButton[] exps = Object.FindObjectsOfType<ExperienceButton>();
			Assert.True(Shown(exps[0].m_Lock) == free && !Shown(exps[1].m_Lock), type + " experience");
		}
	}

	[Fact]
	public void CoachesBindInOrderGoBackAndThePulledLeverSavesThemAndLoadsSelectExperience()
	{
		Register(ExportType.GooglePaid);
		Enter("D_Farm");
		MS_Design scene = (MS_Design)App.Mgr.MgrScene;
		DesignTrain train = scene.m_DesignTrain;
		Bag.Item[] items = scene.m_Bag.m_Items;
		Coach[] c = new Coach[6];
		for (int i = 0; i < 6; i++)
		{
			// Item i starts holding coach i, which has m_ID i and is cloned from the matching
			// prefab.
			c[i] = items[i].m_Transform.GetComponentInChildren<Coach>();
			Assert.True(c[i].m_ID == i && c[i].name == train.m_Coachs[i].name + "(Clone)" && items[i].m_HasCoach);
		}
		DragBG bg = Object.FindObjectOfType<DragBG>();
		// A 5000 px drag leaves the train at 483, the near layer at 386.4 = 0.8 * 483 and the far
		// layer at 144.9 = 0.3 * 483.
		Host.Send(bg.gameObject, "OnDrag", new Vector2(5000, 0));
		Assert.Equal(483, train.transform.localPosition.x, 3);
		Assert.Equal(386.4f, bg.m_BG_Near.localPosition.x, 3);
		Assert.Equal(144.9f, bg.m_BG_Far.localPosition.x, 3);
		Host.Send(bg.gameObject, "OnDrag", new Vector2(-483, 0));
		Func<int, Vector3> slot = i => train.m_CoachPoses[i].m_Transform.position;
		// c4 goes into slot 0 and c1 into slot 1, which leaves item 4 empty and two coaches bound.
		Drag(c[4], slot(0));
		Drag(c[1], slot(1));
		Assert.True(train.m_CoachPoses[0].m_Coach == c[4] && train.m_CoachPoses[1].m_Coach == c[1] && !items[4].m_HasCoach);
		Assert.Equal(2, train.m_BindingCoachNum);
		// A drop at (0, 0.9) returns c0 to its bag item and c4 to slot 0, and each return logs
		// train-back.
		Drag(c[0], new Vector3(0, 0.9f, 0));
		Drag(c[4], new Vector3(0, 0.9f, 0));
		Assert.True(c[0].transform.parent == items[0].m_Transform && c[0].m_State == Coach.State.InBag);
		Assert.True(c[4].transform.parent == train.m_CoachPoses[0].m_Transform && train.m_CoachPoses[1].m_Coach == c[1]);
		Assert.Equal(2, Host.Log.Count(l => l.StartsWith("sound: train-back")));
		// Dropping c4 on its item frees slot 0, and c1 moves up from slot 1 to slot 0.
		Drag(c[4], items[4].m_Transform.position);
		Assert.True(c[4].transform.parent == items[4].m_Transform && items[4].m_HasCoach && train.m_CoachPoses[0].m_Coach == c[1]);
		Assert.Equal(1, train.m_BindingCoachNum);
		Drag(c[5], slot(1));
		GameObject pull = scene.m_Complete.m_Pull;
		// The lever has not appeared with two coaches bound; it appears when the third one binds.
		Assert.Empty(pull.GetComponent<Animator>().played);
		Drag(c[2], slot(2));
		Assert.Contains("Appear", pull.GetComponent<Animator>().played);
		Assert.True(Logged("sound: train-complete-alert") >= 0);
		// A 100 px pull logs slide-whistle-up. After 0.6 s, a 300 px drag logs train-steam and
		// loads SelectExperience.
		Host.Send(pull, "OnDrag", new Vector2(0, -100));
		Host.Send(pull, "OnDragEnd");
		Assert.True(Logged("sound: slide-whistle-up") >= 0);
		Host.Run(0.6f);
		Host.Send(pull, "OnDrag", new Vector2(0, -300));
		Assert.True(Logged("sound: train-steam") >= 0);
		Assert.True(Reach("SelectExperience", 2));
		// The saved order is the ids of the coaches in slots 0 to 2: c1, c5 and c2.
		Assert.Equal(new[] { 1, 5, 2 }, App.Mgr.MgrData.CoachList);
	}

	[Fact]
	public void ALockedTrainInAFreeBuildOpensTheUnlockViewAfterLoading()
	{
		Register(ExportType.GoogleFree);
		// D_Car is locked in the free build. Its UnlockView appears between 1.4 and 1.6 s after
		// loading ends.
		Enter("D_Car");
		bool ended = false;
		App.Mgr.MgrLoading.Event_LoadingEnd += () => ended = true;
		Assert.True(Host.RunUntil(() => ended, 4));
		Host.Run(1.4f);
		Assert.Null(Object.FindObjectOfType<UnlockView>());
		Host.Run(0.2f);
		Assert.NotNull(Object.FindObjectOfType<UnlockView>());
		// Neither the unlocked D_Farm nor D_Car in the paid build shows the view.
		App.Mgr.MgrData.m_SelestDesignScene = Type_DesignScene.D_Farm;
		Enter("D_Farm");
		Host.Run(5);
		Assert.Null(Object.FindObjectOfType<UnlockView>());
		App.Mgr._ExportType = ExportType.GooglePaid;
		App.Mgr.MgrData.m_SelestDesignScene = Type_DesignScene.D_Car;
		Enter("D_Car");
		Host.Run(5);
		Assert.Null(Object.FindObjectOfType<UnlockView>());
	}

	[Fact]
	public void ExperienceButtonsAnimateInAndAPressLoadsThatExperience()
	{
		Register(ExportType.GoogleFree);
		Enter("SelectExperience");
		ExperienceButton[] b = Object.FindObjectsOfType<ExperienceButton>();
		// Just after entering, the button is animating with its collider off. After 1.2 s the
		// colliders are on and alpha has reached 1.
		Assert.True(b[2].m_Button.GetComponent<SpriteAnimation>().m_IsPlaying && !b[2].m_Button.collider2D.enabled);
		Host.Run(1.2f);
		foreach (ExperienceButton e in b)
		{
			bool locked = e.m_Experence != Type_ExperienceScene.E_Airport && e.m_Experence != Type_ExperienceScene.E_Bridge;
			Assert.True(e.m_Button.collider2D.enabled && e.m_Button.GetComponent<UISprite>().alpha >= 1);
			// Locked experiences are tinted to red 0.5; only E_Airport and E_Bridge are open in
			// this build.
			Assert.Equal(locked ? 0.5f : 1, e.m_Button.GetComponent<UISprite>().color.r);
			Assert.Equal(locked, Shown(e.m_Lock));
		}
		Host.Send(b[2].m_Button, "OnPress", true);
		// The second press is ignored: the selection stays E_Airport.
		Host.Send(b[5].m_Button, "OnPress", true);
		Assert.Equal(Type_ExperienceScene.E_Airport, App.Mgr.MgrData.m_SelectExperienceScene);
		Assert.True(Logged("sound: press_train on ButtonE_Airport") >= 0);
		Host.Run(0.2f);
		// 0.2 s after the press, the chosen button's point sprite has changed; E_Airport is then
		// added within 2 s.
		Assert.Equal("圆盘2", b[2].m_Point.GetComponent<UISprite>().spriteName);
		Assert.True(Reach("E_Airport", 2));
	}
}
