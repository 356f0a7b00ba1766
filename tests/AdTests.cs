// The Title's ad button and the ad list, read from the ad server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Tests that drive the Title scene against a local HTTP listener; tests that edit the config write
/// it under their own temp folder, which Dispose removes.
/// </summary>
public class AdTests : GameTest
{
	/// <summary>Starts the ad and restore server stand-in on a free port and points the game at it.</summary>
	public static HttpListener Serve(string folder = null)
	{
		// Port 0 lets the OS pick a free loopback port, and the probe is stopped before
		// AdServer.Start so that the listener can bind that same port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// Pointing Host.WwwServer here routes the game's requests to the listener; reachability is
		// set because, as the last test shows, with NotReachable the Title makes no request at
		// all.
		Host.WwwServer = "http://127.0.0.1:" + port;
		Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// With no folder the listener serves the test output directory, whose ad folder holds the
		// unedited AdConfig.json that Config starts from.
		return AdServer.Start(port, folder ?? AppContext.BaseDirectory);
	}

	/// <summary>
	/// A new Guid per test instance keeps tests from sharing config folders; the folder exists only
	/// once Config has run.
	/// </summary>
	readonly string m_Root = Path.Combine(Path.GetTempPath(), "ads-" + Guid.NewGuid());

	public override void Dispose()
	{
		// The existence check is needed because tests that never call Config leave no folder
		// behind.
		if (Directory.Exists(m_Root)) Directory.Delete(m_Root, true);
		base.Dispose();
	}

	/// <summary>Writes the served AdConfig.json under m_Root with each pair of texts replaced, and links its textures.</summary>
	string Config(params string[] edits)
	{
		// The ad folder and its Texture link are made only on the first call, so later calls
		// within a test only rewrite AdConfig.json and the textures are linked, not copied.
		string ad = Path.Combine(m_Root, "ad"), served = Path.Combine(AppContext.BaseDirectory, "ad"), json = File.ReadAllText(Path.Combine(served, "AdConfig.json"));
		if (!Directory.Exists(ad)) Directory.CreateSymbolicLink(Path.Combine(Directory.CreateDirectory(ad).FullName, "Texture"), Path.Combine(served, "Texture"));
		// Edits come in pairs of old and new text, applied in order as plain replacements; for
		// example ("\"Type\": 0", "\"Type\": 1") switches Type from 0 to 1, and a text missing
		// from the JSON leaves it unchanged.
		for (int i = 0; i < edits.Length; i += 2) json = json.Replace(edits[i], edits[i + 1]);
		File.WriteAllText(Path.Combine(ad, "AdConfig.json"), json);
		// Serve takes this root as its folder, so the listener's ad/AdConfig.json is the edited
		// copy.
		return m_Root;
	}

	/// <summary>
	/// The item and space prefabs get no path and reach the view only through its _AdItem and
	/// _AdSpace fields set below.
	/// </summary>
	static void AdPrefabs()
	{
		GameObject item = Host.Prefab(null, () =>
		{
			// The Loading child is expected to be destroyed once the item's image has arrived,
			// which the first test checks through _Loading.
			GameObject go = Boot.Make("AdItem", null, typeof(UITexture), typeof(BoxCollider2D), typeof(AdItem));
			go.GetComponent<AdItem>()._Empty = Boot.Make("Empty", go, typeof(UISprite)).GetComponent<UISprite>();
			go.GetComponent<AdItem>()._Loading = Boot.Make("Loading", go);
			return go;
		});
		GameObject space = Host.Prefab(null, () => Boot.Make("AdSpace", null, typeof(UISprite)));
		Host.Prefab("Ad/AdView", () =>
		{
			GameObject go = Boot.Make("AdView", null, typeof(AdView));
			AdView view = go.GetComponent<AdView>();
			view._Root = go;
			view._BG = Boot.Make("BG", go, typeof(UITexture)).GetComponent<UITexture>();
			view._Close = Boot.Make("Close", go);
			view._MoveView = Boot.Make("MoveView", go, typeof(UIPanel), typeof(FixAdView), typeof(UIScrollView));
			view._AdItem = item;
			view._AdSpace = space;
			return go;
		});
	}

	[Fact]
	public void TitleShowsTheAdvertisedAppsButtonAndItsListLeadsThroughTheLockToTheStore()
	{
		using (Serve())
		{
			Boot.Register(ExportType.GoogleFree);
			Scenes.Locks();
			AdPrefabs();
			Application.LoadLevel("Title");
			Host.Run(0.5f);
			AdButton button = Object.FindObjectOfType<AdButton>();
			UITexture tex = button._Button.GetComponent<UITexture>();
			Assert.True(Logged("www: GET http://us.games.example/ad/Texture/Button3En.png") > 0);
			Assert.Equal(new[] { 100, 60 }, new[] { tex.width, tex.height });
			Assert.True(button._Tween.enabled);

			Host.Tap(button._Button);
			Host.Step(3);
			AdView view = Object.FindObjectOfType<AdView>();
			// Expected colours are written as bytes over 255, for example 250 / 255 for red.
			Assert.Equal(new Color(250 / 255f, 230 / 255f, 170 / 255f, 1), view._BG.color);
			Assert.Equal(new Rect(0, -414, 2000, 708), view._MoveView.GetComponent<UIPanel>().clipRect);
			AdItem[] items = view._MoveView.GetComponentsInChildren<AdItem>();
			// Items are stacked 300 apart down the list, starting at -170: -170, then -470.
			Assert.Equal(new[] { -170f, -470f }, items.Select(i => i.transform.localPosition.y));
			Assert.Equal(new[] { "640x300 640x300", "640x260 640x260" }, items.Select(i =>
			{
				UITexture t = i.GetComponent<UITexture>();
				Vector2 box = i.GetComponent<BoxCollider2D>().size;
				return t.width + "x" + t.height + " " + box.x + "x" + box.y;
			}));
			// _Loading is a GameObject, so false here means it has been destroyed.
			Assert.False(items[0]._Loading);

			Host.Tap(items[1].gameObject);
			Host.Step(1);
			// The tap leads through the lock that Scenes.Locks set up; UnlockTests.Answer answers
			// it, and only then is the item's store URL logged as opened.
			UnlockTests.Answer();
			Assert.True(Logged("open url: market://details?id=app5") > 0);
			Host.Send(view._Close, "OnPress", true);
			Host.Step(1);
			// After Close is pressed and a frame passes the view is destroyed, and a destroyed
			// object converts to false.
			Assert.False(view);
		}
	}

	[Fact]
	public void RandomConfigPicksAtMostMaxNumOtherAppsAndCentresASingleOneInChinese()
	{
		// Type 1 is the random mode the test name refers to, and lowering GoogleMaxNum from 2 to 1
		// caps the pick at one app, so RandomList holds a single id.
		using (Serve(Config("\"Type\": 0", "\"Type\": 1", "\"GoogleMaxNum\": 2", "\"GoogleMaxNum\": 1")))
		{
			Host.Language = SystemLanguage.Chinese;
			Boot.Register(ExportType.GoogleFree);
			AdPrefabs();
			Application.LoadLevel("Title");
			Host.Run(0.5f);
			int id = AdView.RandomList.Single();
			AdButton button = Object.FindObjectOfType<AdButton>();
			Assert.True(Logged("www: GET http://us.games.example/ad/Texture/Button" + id + "Cn.png") > 0);
			// Button width and item height depend on which app was picked, so the expectations
			// branch on the id.
			Assert.Equal(id == 3 ? 90 : 120, button._Button.GetComponent<UITexture>().width);
			Host.Tap(button._Button);
			Host.Step(3);
			GameObject moveView = Object.FindObjectOfType<AdView>()._MoveView;
			AdItem item = moveView.GetComponentsInChildren<AdItem>().Single();
			// A single item sits at the origin with scrolling off and the panel anchored at the
			// centre.
			Assert.Equal(Vector3.zero, item.transform.localPosition);
			Assert.Equal(id == 3 ? 320 : 280, item.GetComponent<UITexture>().height);
			Assert.False(moveView.GetComponent<UIScrollView>().enabled);
			Assert.Equal(UIAnchor.Side.Center, moveView.GetComponent<UIAnchor>().side);
		}
	}

	[Fact]
	public void ConfigsWithNoOtherAppForTheBuildShowNoButtonAndAnEmptyList()
	{
		Boot.Register(ExportType.GoogleFree);
		AdPrefabs();
		// Each edit leaves no other app to show: the list reduced to 7, a random pick capped at 0,
		// or random mode with the store links of apps 3 and 5 emptied.
		string[][] configs = {
			new[] { "\"GoogleList\": [7, 3, 5]", "\"GoogleList\": [7]" },
			new[] { "\"Type\": 0", "\"Type\": 1", "\"GoogleMaxNum\": 2", "\"GoogleMaxNum\": 0" },
			new[] { "\"Type\": 0", "\"Type\": 1", "\"market://details?id=app3\"", "\"\"", "\"market://details?id=app5\"", "\"\"" },
		};
		// Each config gets its own listener, disposed before the next; all share m_Root, so each
		// Config call rewrites the same JSON.
		foreach (string[] edits in configs)
			using (Serve(Config(edits)))
			{
				Application.LoadLevel("Title");
				Host.Run(0.5f);
				AdButton button = Object.FindObjectOfType<AdButton>();
				// The button object still exists with no texture and can be tapped; the view it
				// opens lists no items.
				Assert.Null(button._Button.GetComponent<UITexture>().mainTexture);
				Host.Tap(button._Button);
				Host.Step(3);
				Assert.Empty(Object.FindObjectOfType<AdView>()._MoveView.GetComponentsInChildren<AdItem>());
			}
	}

	[Fact]
	public void WithoutNetworkOrAConfigTheTitleDropsTheAdButton()
	{
		// With no network the Title makes no www request at all and drops its ad button.
		Host.Reachability = NetworkReachability.NotReachable;
		Boot.Register(ExportType.GoogleFree);
		Application.LoadLevel("Title");
		Host.Step(3);
		Assert.Null(Object.FindObjectOfType<AdButton>());
		Assert.Equal(-1, Logged("www:"));
		// Serving m_Root before Config has run serves a folder with no AdConfig.json, so the
		// config request is made but fails, and the button is dropped as well.
		using (Serve(m_Root))
		{
			Application.LoadLevel("Title");
			Host.Run(0.5f);
			Assert.True(Logged("www: GET http://us.games.example/ad/AdConfig.json") > 0);
			Assert.Null(Object.FindObjectOfType<AdButton>());
		}
	}
}
