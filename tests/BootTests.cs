// Boot, splash, logo and the scene change through Loading.
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BootTests : GameTest
{
	[Fact]
	public void FirstMgrMakesAppOnceWithEachManagerAndKeepsItAcrossLoads()
	{
		// The Empty scene holds only one plain object and nothing else, so the App checked below
		// cannot have come with the scene; it is reached through App.Mgr with the GoogleFree
		// prefab registered first.
		Boot.AppPrefab(ExportType.GoogleFree);
		Host.Scene("Empty", () => Boot.Make("Thing", null));
		App app = App.Mgr;
		Assert.Equal("App", app.name);
		Assert.Same(app.transform.FindChild("MgrData").GetComponent<MgrData>(), app.MgrData);
		Assert.Same(app, App.Mgr);
		// Reloading Empty and stepping two frames checks that the same App survives a level load.
		// App, MgrTool and MgrUnlock must each exist exactly once afterwards.
		Application.LoadLevel("Empty");
		Host.Step(2);
		Assert.Same(app, App.Mgr);
		Assert.Single(Object.FindObjectsOfType<App>());
		Assert.Single(Object.FindObjectsOfType<MgrTool>());
		Assert.Single(Object.FindObjectsOfType<MgrUnlock>());
		Assert.NotNull(app.MgrTool);
		Assert.NotNull(app.MgrResource);
		Assert.NotNull(app.MgrBundle);
		Assert.NotNull(app.MgrAudio);
		Assert.NotNull(app.MgrPrefab);
		Assert.Same(app.MgrUnlock, Object.FindObjectOfType<MgrUnlock>());
	}

	[Fact]
	public void SplashPlaysItsFiveCuesSlidesTheLogoAndLoadsLogo()
	{
		Boot.Register(ExportType.GoogleFree);
		Application.LoadLevel("Splash");
		Host.Step(2);
		// The logo transform is captured before the timed runs. Logo must not be loaded after 3.6
		// s, the logo's y reaches 5 within 0.5 s more, and Logo is loaded 0.2 s after that.
		Transform logo = Object.FindObjectOfType<SplashScreen>()._Calsafen.transform;
		Host.Run(3.6f);
		Assert.NotEqual("Logo", Application.loadedLevelName);
		Host.RunUntil(() => logo.position.y == 5, 0.5f);
		Assert.Equal(5, logo.position.y);
		Host.Run(0.2f);
		Assert.Equal("Logo", Application.loadedLevelName);
		int at = -1;
		// Each cue is searched for only after the index of the previous match, so the five sounds
		// must be logged in this order.
		foreach (string cue in new[] { "idea", "aha", "water", "new_brand", "end" })
			Assert.True((at = Logged("sound: fenrivex_" + cue, at)) > 0, cue);
	}

	[Fact]
	public void LogoTrainStopsAtTheTriggerAnimatesDrivesOnAndTitleDestroysTheLogo()
	{
		Boot.Register(ExportType.GoogleFree);
		Application.LoadLevel("Logo");
		Host.Step(2);
		LogoTrain train = Object.FindObjectOfType<LogoTrain>();
		Transform head = train.m_Parts.m_Head.transform;
		// The head must be stopped and kinematic within 5 s, with its x between -0.5 and 0.1,
		// which places it at the trigger.
		Assert.True(Host.RunUntil(() => train.m_Speed == 0 && head.GetComponent<Rigidbody2D>().isKinematic, 5));
		Assert.InRange(head.position.x, -0.5f, 0.1f);
		Assert.False(Object.FindObjectOfType<MS_Logo>().m_StopPos1.collider2D.enabled);
		Assert.True(train.m_Particle.isPlaying);
		Host.Run(0.5f);
		Assert.True(train.m_Anim.m_IsPlaying);
		// At 4 s the speed is negative and the animation and particles have stopped; the head's x
		// falling over the next second shows that the train is driving on.
		Host.Run(3.5f);
		Assert.True(train.m_Speed < 0 && !train.m_Anim.m_IsPlaying && !train.m_Particle.isPlaying);
		float x = head.position.x;
		Host.Run(1);
		Assert.True(head.position.x < x);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Title", 3));
		Host.Step(2);
		Assert.Empty(Object.FindObjectsOfType<MS_Logo>());
		Assert.Empty(Object.FindObjectsOfType<LogoTrain>());
		Assert.True(Object.FindObjectOfType<MS_Title>().GetComponent<AudioSource>().isPlaying);
	}

	/// <summary>
	/// Counts OnLevelWasLoaded calls before passing them on to MgrScene, so the test can check that
	/// scene B hears of its load exactly once.
	/// </summary>
	class Probe : MgrScene
	{
		public int m_Loaded;

		protected override void OnLevelWasLoaded(int level)
		{
			m_Loaded++;
			base.OnLevelWasLoaded(level);
		}
	}

	[Fact]
	public void LoadLevelFadesOutFreesTheSceneAndLoadingAddsTheTargetThenEndsLoading()
	{
		Boot.AppPrefab(ExportType.GoogleFree);
		Host.Scene("A", () => Boot.Make("A", null, typeof(MgrScene), typeof(UISprite)));
		Host.Scene("Loading", () => Boot.Make("Loading", null, typeof(MgrLoading)));
		Host.Scene("B", () => Boot.Make("B", null, typeof(Probe)));
		Application.LoadLevel("A");
		Host.Step(2);
		MgrScene a = App.Mgr.MgrScene;
		UISprite sprite = a.GetComponent<UISprite>();
		// Loading reads this name to decide which level to add, so it must be set before the load
		// starts.
		App.Mgr.MgrData.m_LoadingLevelName = "B";
		// With a 0.1 s fade, the GUI alpha is still above 0.2 at 0.3 s. By 0.5 s scene A and its
		// sprite are destroyed, since destroyed Unity objects compare false, and Loading is the
		// loaded level.
		a.LoadLevel("Loading", 0.1f);
		Host.Run(0.3f);
		Assert.True(GUI.color.a > 0.2f);
		Host.Run(0.2f);
		Assert.False(sprite);
		Assert.False(a);
		Assert.Equal("Loading", Application.loadedLevelName);
		bool ended = false;
		App.Mgr.MgrLoading.Event_LoadingEnd += () => ended = true;
		// After 0.8 s, B is the current MgrScene and has been told of its load once, and the fade
		// is below half, but loading has not ended. About 3 s more ends it and removes MgrLoading.
		Host.Run(0.8f);
		Probe b = Object.FindObjectOfType<Probe>();
		Assert.Same(b, App.Mgr.MgrScene);
		Assert.Equal(1, b.m_Loaded);
		Assert.True(GUI.color.a < 0.5f);
		Assert.False(ended);
		Host.Run(3f);
		Assert.True(ended);
		Assert.Null(Object.FindObjectOfType<MgrLoading>());
	}
}
