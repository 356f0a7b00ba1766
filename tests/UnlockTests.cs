// The unlock screen, purchase results, the number lock, the rate prompt,
// the back key and home.
using System;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class UnlockTests : GameTest
{
	/// <summary>
	/// Starts a run of the program for the build in a scene with the UI root, a MgrScene and what
	/// build adds.
	/// </summary>
	void Launch(ExportType type, Action build = null)
	{
		// Checks that the previous launch in the same test logged no exception before its state is
		// cleared.
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("exception"));
		Host.Reset();
		// Set after the reset so the same prefs file carries over between launches, which the
		// HuaWei and rate tests rely on.
		Host.PlayerPrefsPath = m_Prefs;
		Boot.AppPrefab(type);
		Scenes.Loading();
		Scenes.Locks();
		Host.Scene("Menu", () =>
		{
			Scenes.UIRoot();
			Boot.Make("Menu", null, typeof(MgrScene));
			if (build != null) build();
		});
		// Title is registered so the tests can check for it being added when a view returns there.
		Host.Scene("Title", () => Boot.Make("Title", null, typeof(MgrScene)));
		Application.LoadLevel("Menu");
		Host.Step(2);
	}

	static UnlockView Unlock(Action paid = null)
	{
		App.Mgr.MgrPrefab.CreateUnlockView(paid);
		// One frame lets the created view appear before it is looked up.
		Host.Step(1);
		return Object.FindObjectOfType<UnlockView>();
	}

	/// <summary>Taps the right (or a wrong) answer of the oldest number lock, as a player who reads its sum.</summary>
	internal static void Answer(bool right = true)
	{
		NumLockView v = Object.FindObjectOfType<NumLockView>();
		string sum = (int.Parse(v._AddNum1.text) + int.Parse(v._AddNum2.text)).ToString();
		// With right false the predicate matches the first label whose text differs from the sum,
		// so a wrong answer is tapped.
		Host.Tap(v._Anses[Array.FindIndex(v._AnsNums, l => (l.text == sum) == right)]);
		// 0.6 s covers the lock's answer motion, which the number-lock test shows finishes between
		// 0.4 s and 0.6 s.
		Host.Run(0.6f);
	}

	/// <summary>
	/// An id counts as unlocked only when both its train and exp flags are set.
	/// </summary>
	static bool Unlocked(int id) { return App.Mgr.MgrData.m_TrainUnlock[id] && App.Mgr.MgrData.m_ExpUnlock[id]; }

	[Fact]
	public void StoreBuildGetOpensTheStoreThroughTheLockAndLaterReturnsToTitle()
	{
		Launch(ExportType.GoogleFree);
		UnlockView view = Unlock();
		// This build shows English and the Later button rather than Restore.
		Assert.True(view._English.activeSelf && !view._Chinese.activeSelf);
		Assert.True(view._Laters[0].activeSelf && !view._Restores[0].activeSelf);
		Host.Tap(view._Get);
		Host.Step(1);
		// The lock opens beside the view, under the same parent.
		Assert.Same(view.transform.parent, Object.FindObjectOfType<NumLockView>().transform.parent);
		Answer();
		Assert.True(Logged("open url: market://details?id=train.full") > 0);
		Host.Tap(view._Restore);
		Host.Run(1.5f);
		// Tapping the restore target here closes the view without paying, and Title is added after
		// the Loading scene.
		Assert.False(view);
		Assert.True(Logged("scene added: Title") > Logged("scene loaded: Loading"));
		Assert.False(Unlocked(0));
	}

	[Fact]
	public void EachBuildsGetRestoreAndCloseReachWhatTheCodeNamesAndStayUnpaid()
	{
		Launch(ExportType.AmazonFree);
		UnlockView view = Unlock();
		Host.Tap(view._Get);
		Host.Step(1);
		Answer();
		Assert.True(Logged("open url: amzn://apps/android?p=train.full") > 0);
		Host.Tap(view._Close);
		Host.Run(1.5f);
		Assert.True(Logged("scene added: Title") > 0);

		Launch(ExportType.ApplePay);
		Host.Language = SystemLanguage.Chinese;
		Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		((GameObject)Resources.Load("Lock/UnlockView")).GetComponent<UnlockView>()._UseKidLock = true;
		view = Unlock();
		// The ApplePay launch with Chinese shows the Chinese pieces and the Restore button instead
		// of Later.
		Assert.True(view._Chinese.activeSelf && !view._English.activeSelf);
		Assert.True(view._Restores[0].activeSelf && !view._Laters[0].activeSelf);
		// Three taps in one frame open three locks; Answer passes the oldest each time, so the
		// first pass begins the unlock, the second logs no restore even after 3 s, and only the
		// third begins one.
		Host.Tap(view._Get);
		Host.Tap(view._Restore);
		Host.Tap(view._Restore);
		Host.Step(1);
		Assert.False(view._Waite.activeSelf);
		Answer();
		Assert.True(view._Waite.activeSelf && Logged("log: Begin Unlock!") > 0);
		Answer();
		Host.Run(3f);
		Assert.Equal(-1, Logged("log: Begin Restore!"));
		Answer();
		Assert.True(Logged("log: Begin Restore!") > 0);
		// Afterwards Get opens no further lock.
		Host.Tap(view._Get);
		Host.Step(1);
		Assert.Null(Object.FindObjectOfType<NumLockView>());

		Launch(ExportType.HuaWeiFree);
		GameObject camera = Camera.main.gameObject;
		// This overload puts the lock under the given camera object, as checked below.
		App.Mgr.MgrPrefab.CreateUnlockView(camera, null);
		Host.Step(1);
		view = Object.FindObjectOfType<UnlockView>();
		Assert.Equal("¥ 12.00 ¥ 12.00", view._ChinesePrice.text + " " + view._EnglishPrice.text);
		// Two quick taps start a sign-in instead of a lock; only a tap 0.5 s later opens the lock,
		// and passing it starts payment while the view stays and nothing is unlocked.
		Host.Tap(view._Get);
		Host.Tap(view._Get);
		Host.Step(1);
		Assert.True(Logged("android: HWSignIn()") > 0);
		Assert.Null(Object.FindObjectOfType<NumLockView>());
		Host.Run(0.5f);
		Host.Tap(view._Get);
		Host.Step(1);
		Assert.Same(camera.transform, Object.FindObjectOfType<NumLockView>().transform.parent);
		Answer();
		Assert.True(Logged("android: HWPay()") > 0);
		Assert.True(view);
		Assert.False(Unlocked(0));
	}

	[Fact]
	public void HuaWeiCallbacksAreKeptRestoreAsksTheServerAndOnlyPaidUnlocks()
	{
		Launch(ExportType.HuaWeiFree);
		// The request id, user name, sign-in flag and saved RetCode are all kept, and no pay check
		// runs in the same launch.
		Host.Send(App.Mgr.gameObject, "HWRequestId", "req-1");
		Host.Send(App.Mgr.gameObject, "HWretCode", "0");
		Host.Send(App.Mgr.MgrData.gameObject, "HWUserName", "kid");
		Host.Send(App.Mgr.MgrData.gameObject, "HWSignIn", "true");
		HWMessage hw = App.Mgr.MgrData._HWMessage;
		Assert.Equal("req-1 kid true 0", hw.RequestId + " " + hw.UserName + " " + hw.SignIn + " " + PlayerPrefs.GetString("RetCode"));
		Assert.Equal(-1, Logged("android: HWCheckPay"));

		Launch(ExportType.HuaWeiFree);
		// The next launch checks the kept request id.
		Assert.True(Logged("android: HWCheckPay(req-1)") > 0);
		using (AdTests.Serve())
		{
			bool paid = false;
			UnlockView view = Unlock(() => paid = true);
			// Restore posts to the recovery URL and shows the wait, which stays past 2.9 s and is
			// gone by 3.1 s without paying, unlocking or any log line after the post.
			Host.Tap(view._Restore);
			int post = Logged("www: POST http://hwrestore.trainstudio.example/recoveryBuy");
			Assert.True(post > 0 && view._Waite.activeSelf);
			Assert.Equal("kid", App.Mgr.MgrData._HWMessage.UserName);
			Host.Run(2.9f);
			Assert.True(view._Waite.activeSelf);
			Host.Run(0.2f);
			Assert.False(view._Waite.activeSelf || paid || Unlocked(0));
			Assert.Equal(-1, Logged("log:", post));

			// Only a PaySuccess message runs the paid callback, unlocks ids 0 to 5 and closes the
			// view.
			Host.Send(App.Mgr.MgrUnlock.gameObject, "PaySuccess", "true");
			Host.Step(1);
			Assert.True(paid && Enumerable.Range(0, 6).All(Unlocked));
			Assert.False(view);
		}

		Launch(ExportType.HuaWeiFree);
		// After a success the launch no longer checks a request id.
		Assert.Equal(-1, Logged("android: HWCheckPay"));
	}

	[Fact]
	public void NumberLockPassesOnlyTheRightSum()
	{
		Launch(ExportType.GoogleFree);
		int passed = 0;
		NumLockView view = App.Mgr.MgrPrefab.CreateNumLockView(() => passed++).GetComponent<NumLockView>();
		Host.Step(1);
		int a = int.Parse(view._AddNum1.text), b = int.Parse(view._AddNum2.text);
		// The addends fall in 10 to 20 and 1 to 10, and the three answer labels are distinct with
		// exactly one equal to the sum.
		Assert.InRange(a, 10, 20);
		Assert.InRange(b, 1, 10);
		int[] answers = view._AnsNums.Select(l => int.Parse(l.text)).ToArray();
		Assert.Single(answers, a + b);
		Assert.Equal(3, answers.Distinct().Count());
		GameObject right = view._Anses[Array.IndexOf(answers, a + b)];
		Host.Tap(right);
		// At 0.4 s the tapped answer has moved to the question slot but the callback has not run;
		// by 0.6 s it has run once and the lock is gone.
		Host.Run(0.4f);
		Assert.Equal(view._QuePos.localPosition, right.transform.localPosition);
		Assert.Equal(0, passed);
		Host.Run(0.2f);
		Assert.Equal(1, passed);
		Assert.False(view);

		view = App.Mgr.MgrPrefab.CreateNumLockView(() => passed++).GetComponent<NumLockView>();
		Host.Step(1);
		Animator anim = view.GetComponent<Animator>();
		// A wrong answer plays only Shake and still removes the lock.
		Answer(false);
		Assert.Equal("Shake", anim.played.Single());
		Assert.False(view);

		view = App.Mgr.MgrPrefab.CreateNumLockView(() => passed++).GetComponent<NumLockView>();
		Host.Step(1);
		// Pressing close removes the lock without calling back, so the count stays 1.
		Host.Send(view._Close, "OnPress", true);
		Host.Step(1);
		Assert.False(view);
		Assert.Equal(1, passed);
	}

	[Fact]
	public void RatePromptShowsFromTheThirdRunAndOkOpensTheRateLinkThroughTheLock()
	{
		Rate rate = null;
		// Across three launches sharing prefs, OK is shown only on the third.
		for (int run = 1; run <= 3; run++)
		{
			Launch(ExportType.GoogleFree, () =>
			{
				rate = Boot.Make("Rate", null, typeof(Rate)).GetComponent<Rate>();
				rate.OK = Boot.Make("OK", rate.gameObject);
				rate.OK.SetActive(false);
				rate._Chinese = Boot.Make("Cn", rate.gameObject, typeof(SkeletonAnimation));
				rate._English = Boot.Make("En", rate.gameObject, typeof(SkeletonAnimation));
			});
			Assert.Equal(run == 3, rate.OK.activeSelf);
		}
		// On the third run the English skeleton plays chuxian with xipaizi queued next, and the
		// Chinese one is hidden.
		Spine.TrackEntry track = rate._English.GetComponent<SkeletonAnimation>().state.GetCurrent(0);
		Assert.Equal("chuxian xipaizi", track.animationName + " " + track.next.animationName);
		Assert.False(rate._Chinese.activeSelf);
		// OK goes through the number lock before opening the free build's store page, sets
		// RateInterval to -3 and removes the prompt.
		Host.Tap(rate.OK);
		Host.Step(1);
		Answer();
		Assert.True(Logged("open url: market://details?id=train.free") > 0);
		Assert.Equal(-3, PlayerPrefs.GetInt("RateInterval"));
		Assert.False(rate);
	}

	[Fact]
	public void HomeUnlocksThenLoadsItsLevelAndEscapeReturnsToTitleOrQuits()
	{
		Home home = null;
		Launch(ExportType.GoogleFree, () =>
		{
			home = Boot.Make("Home", null, typeof(Home)).GetComponent<Home>();
			home.m_LockSprite = Boot.Make("Lock", home.gameObject, typeof(UISprite));
			home.m_UnlockSprite = Boot.Make("Unlock", home.gameObject, typeof(UISprite));
			home.m_NextLevel = "SelectTrain";
		});
		Host.Scene("SelectTrain", () => Boot.Make("SelectTrain", null, typeof(MgrScene), typeof(QuitApp)));
		// Title's QuitApp has its private back type set to Quit so that Escape there quits.
		Host.Scene("Title", () => typeof(QuitApp).GetField("_BackType", BindingFlags.NonPublic | BindingFlags.Instance)
			.SetValue(Boot.Make("Title", null, typeof(MgrScene), typeof(QuitApp)).GetComponent<QuitApp>(), QuitApp.BackType.Quit));
		Transform unlocked = home.m_UnlockSprite.transform;
		// The first tap shows the unlock sprite at full size and the lock sprite at zero by 0.4 s,
		// then shrinks the unlock sprite to zero within 2 s more.
		Host.Tap(home.gameObject);
		Host.Run(0.4f);
		Assert.Equal(Vector3.one, unlocked.localScale);
		Assert.Equal(Vector3.zero, home.m_LockSprite.transform.localScale);
		Host.Run(2f);
		Assert.Equal(Vector3.zero, unlocked.localScale);
		// Two more taps 0.6 s apart then load SelectTrain.
		Host.Tap(home.gameObject);
		Host.Run(0.6f);
		Host.Tap(home.gameObject);
		Host.Run(1.5f);
		Assert.True(Logged("scene added: SelectTrain") > 0);

		// A press and release of Escape in SelectTrain goes back to Title without quitting; on
		// Title a press alone quits.
		Host.Key(KeyCode.Escape, true);
		Host.Step(1);
		Host.Key(KeyCode.Escape, false);
		Host.Run(1.5f);
		Assert.True(Logged("scene added: Title") > Logged("scene added: SelectTrain"));
		Assert.Equal(-1, Logged("quit"));
		Host.Key(KeyCode.Escape, true);
		Host.Step(1);
		Assert.True(Logged("quit") > 0);
	}
}
