// The start's part of Unity: the App prefab and the builders of the scenes Splash, Logo and Title,
// each with the objects its scripts need, on the engine stand-in. Tests build their other scenes on
// the same helpers.
using System;
using UnityEngine;

public static class Boot
{
	/// <summary>Makes an object under the parent (at its origin) with the components.</summary>
	public static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// With a parent, the local position and scale are set after parenting, so the child
			// sits at the parent's origin at unit scale whatever parenting left them at; without a
			// parent the object keeps its default transform.
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		// Each listed type is added in the order given, and an empty list leaves a bare object, as
		// with the Title layers.
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	public static GameObject Make(string name, GameObject parent, Vector3 localPosition, params Type[] components)
	{
		GameObject go = Make(name, parent, components);
		// The position is set only after Make has parented the object and added its components,
		// replacing the origin that Make gives it.
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>Blank placeholder clips, where MgrResource looks for sounds.</summary>
	public static void Clips(params string[] names)
	{
		// The Audio/ prefix is MgrResource's folder for ResourceRoot.AudioRoot (index 0), so
		// Load("button_press", ResourceRoot.AudioRoot) asks Resources for Audio/button_press and
		// finds this clip.
		foreach (string name in names) Host.Asset("Audio/" + name, new AudioClip { name = name });
	}

	/// <summary>An atlas asset holding sprites of the names, each 200 x 100.</summary>
	public static UIAtlas Atlas(string name, params string[] sprites)
	{
		GameObject go = Host.Prefab(null, () => Make(name, null, typeof(UIAtlas)));
		UIAtlas atlas = go.GetComponent<UIAtlas>();
		atlas.spriteMaterial = new Material { name = name };
		// Every sprite gets the same 200 x 100 size, so a UISprite made pixel perfect on any of
		// them takes that size.
		foreach (string sprite in sprites) atlas.spriteList.Add(new UISpriteData { name = sprite, width = 200, height = 100 });
		return atlas;
	}

	/// <summary>A sprite animation over the atlas's frames of that prefix, not playing by itself.</summary>
	public static SpriteAnimation Anim(string name, GameObject parent, UIAtlas atlas, string prefix = "", Type type = null)
	{
		// A subclass of SpriteAnimation can be passed as type, and GetComponent<SpriteAnimation>
		// below still finds it.
		GameObject go = Make(name, parent, type ?? typeof(SpriteAnimation));
		go.GetComponent<UISprite>().atlas = atlas;
		SpriteAnimation anim = go.GetComponent<SpriteAnimation>();
		anim.m_Prefix = prefix;
		anim.m_AutoPlay = false;
		return anim;
	}

	/// <summary>A 2D box collider of the size on the object.</summary>
	public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>The "App" prefab: App with a child MgrData, for the build of that export type.</summary>
	public static App AppPrefab(ExportType exportType)
	{
		GameObject go = Host.Prefab("App", () =>
		{
			GameObject app = Make("App", null, typeof(App));
			Make("MgrData", app, typeof(MgrData));
			return app;
		});
		App a = go.GetComponent<App>();
		// These fields are set outside the factory, on the object that Host.Prefab returns, so
		// each call writes them again.
		a._ExportType = exportType;
		a._AppID = 7;
		a._ProductID = "train.full";
		a._StoreUrlGoogle = "market://details?id=train.full";
		a._StoreUrlAmazon = "amzn://apps/android?p=train.full";
		a._StoreUrlHuaWei = "appmarket://details?id=train.full";
		a._RateUrlApplePay = "itms-apps://rate/train";
		a._RateUrlGoogleFree = "market://details?id=train.free";
		a._RateUrlGooglePaid = "market://details?id=train.full";
		a._RateUrlAmazonFree = "amzn://apps/android?p=train.free";
		a._RateUrlAmazonPaid = "amzn://apps/android?p=train.full";
		a._RateUrlHuaWeiFree = "appmarket://details?id=train.free";
		a._RateUrlHuaWeiPaid = "appmarket://details?id=train.full";
		return a;
	}

	/// <summary>Registers the App prefab, the sounds and the scenes Splash, Logo and Title.</summary>
	public static void Register(ExportType exportType)
	{
		// The App prefab is registered first, then the clips, then each scene together with its
		// builder method from below.
		AppPrefab(exportType);
		Clips("fenrivex_idea", "fenrivex_aha", "fenrivex_water", "fenrivex_new_brand", "fenrivex_end", "logo_sfx1",
			"index_loop", "train-whistle", "button_press");
		Host.Scene("Splash", Splash);
		Host.Scene("Logo", Logo);
		Host.Scene("Title", Title);
	}

	static void Splash()
	{
		// The logo starts at y 20, and Program waits for it to reach y 5.
		GameObject logo = Make("Logo", null, new Vector3(0, 20, 0), typeof(UISprite));
		Make("Splash", null, typeof(SplashScreen)).GetComponent<SplashScreen>()._Calsafen = logo;
	}

	static void Logo()
	{
		// Three frames, logo_0 to logo_2, which the Driver animation picks out by the prefix
		// "logo_".
		UIAtlas atlas = Atlas("LogoAtlas", "logo_0", "logo_1", "logo_2");
		GameObject root = Make("UI Root", null, typeof(UIRoot));
		GameObject camera = Make("Camera", root, typeof(Camera));
		GameObject train = Make("LogoTrain", root, typeof(LogoTrain));
		// The head starts 1.5 to the right of the train's origin and carries the Rigidbody2D and a
		// solid box. Program later waits for this body to turn kinematic at the stop.
		GameObject head = Make("Head", train, new Vector3(1.5f, 0, 0), typeof(Rigidbody2D));
		Box(head, 0.5f, 0.3f);
		// The wheel is a child of the head and is given its LogoTrain directly.
		Make("Wheel", head, typeof(LogoWheel)).GetComponent<LogoWheel>()._LogoTrain = train.GetComponent<LogoTrain>();
		LogoTrain logoTrain = train.GetComponent<LogoTrain>();
		logoTrain.m_Parts.m_Head = head;
		logoTrain.m_Particle = Make("Smoke", head, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		logoTrain.m_Anim = Anim("Driver", head, atlas, "logo_");
		// StopPos1 sits at the scene root at x -0.2, to the left of the head's start. Its thin
		// trigger box is where Program waits for the train to stop.
		GameObject stop = Make("StopPos1", null, new Vector3(-0.2f, 0, 0));
		Box(stop, 0.1f, 1f, true);
		MS_Logo scene = Make("MS_Logo", null, typeof(MS_Logo)).GetComponent<MS_Logo>();
		Box(scene.gameObject, 2f, 2f);
		scene.m_LogoTrain = train;
		scene.m_Camera = camera;
		scene.m_StopPos1 = stop;
		scene.m_Logo = Make("Logo", root, typeof(UISprite));
		// m_Colider and m_StopPos1 are the same object.
		scene.m_Colider = stop;
		scene.m_UIRoot = root;
	}

	static void Title()
	{
		GameObject root = Make("UI Root", null, typeof(UIRoot));
		// The camera is tagged MainCamera, the tag that Camera.main looks for in Unity.
		Make("Camera", root, typeof(Camera)).tag = "MainCamera";
		GameObject[] layers = new GameObject[3];
		for (int i = 0; i < layers.Length; i++)
		{
			// There are three bare layers, each holding one Cloud MoveItem; Program reads the
			// clouds' x positions after Title's Init.
			layers[i] = Make("Layer" + i, root);
			Make("Cloud", layers[i], typeof(MoveItem));
		}
		GameObject ad = Make("AdButton", root, typeof(AdButton));
		AdButton adButton = ad.GetComponent<AdButton>();
		adButton._Button = Make("Button", ad, typeof(UITexture));
		adButton._Tween = adButton._Button.AddComponent<TweenPosition>();
		// The tween starts disabled, so the button stays where it is until something enables or
		// restarts the tween.
		adButton._Tween.enabled = false;
		MS_Title title = Make("MS_Title", null, typeof(MS_Title)).GetComponent<MS_Title>();
		title.m_UIRoot = root;
		title.m_Far = layers[0];
		title.m_Mid = layers[1];
		title.m_Ner = layers[2];
		title.m_Train = Make("Train", root, typeof(UISprite));
		title.m_Title1 = Make("Title1", root, typeof(Animator));
		title.m_Play = Make("Play", root, typeof(UISprite), typeof(Animator));
		Box(title.m_Play, 200, 100);
		title.m_Builder = new GameObject[3];
		for (int i = 0; i < title.m_Builder.Length; i++)
		{
			title.m_Builder[i] = Make("Builder" + i, root, typeof(UISprite));
			title.m_Builder[i].SetActive(false);
		}
		title.m_Particle = Make("Stars", root, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		title.m_TitleEn = Make("TitleEn", root);
		title.m_TitleCn = Make("TitleCn", root);
		// Word, TitleTrain and TitleBuilder are children of TitleCn, so they show and hide with
		// it; TitleEn has no children.
		title.m_TitleWord = Make("Word", title.m_TitleCn, typeof(Animator));
		title.m_TitleTrain = Make("TitleTrain", title.m_TitleCn, typeof(Animator));
		title.m_TitleBuilder = Make("TitleBuilder", title.m_TitleCn, typeof(Animator));
	}
}
