// The host side of the engine stand-in: what Unity's player does around the game's scripts. It holds
// the registries of scenes and assets, steps frames, delivers touches, keys and finger events, and
// keeps the settings (screen, platform, language, network, paths, WWW_SERVER) that Application reads.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		public static int ScreenWidth, ScreenHeight;
		public static RuntimePlatform Platform;
		public static SystemLanguage Language;
		public static NetworkReachability Reachability;
		public static string StreamingAssetsPath, PlayerPrefsPath, WwwServer;
		public static float FrameTime = 0.02f;

		static Host() { Reset(); }

		/// <summary>
		/// Drops every object, registration and log line and restores the default settings;
		/// PlayerPrefs are read again from their file, as at the start of a new run.
		/// </summary>
		public static void Reset()
		{
			Engine.Reset();
			ScreenWidth = 1024;
			ScreenHeight = 768;
			Platform = RuntimePlatform.LinuxPlayer;
			Language = SystemLanguage.English;
			WwwServer = Environment.GetEnvironmentVariable("WWW_SERVER");
			Reachability = string.IsNullOrEmpty(WwwServer) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
			StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
			PlayerPrefsPath = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TrainGame", "PlayerPrefs.json");
			PlayerPrefs.Reload();
			Random.seed = 0;
		}

		/// <summary>Side effects, one a line: scene loads, sounds, URLs, Android calls, logs and exceptions.</summary>
		public static IList<string> Log { get { return Engine.Lines; } }

		public static void Scene(string name, Action build)
		{
			Engine.Scenes[name] = build;
			if (!Engine.SceneOrder.Contains(name)) Engine.SceneOrder.Add(name);
		}

		/// <summary>Registers an asset for Resources.Load under the path (none when null).</summary>
		public static T Asset<T>(string path, T asset) where T : Object
		{
			if (path != null) Engine.Assets[path] = asset;
			return asset;
		}

		/// <summary>Builds a prefab: its objects are assets, which get no messages and are not found.</summary>
		public static GameObject Prefab(string path, Func<GameObject> build)
		{
			bool was = Engine.AssetMode;
			Engine.AssetMode = true;
			try { return Asset(path, build()); }
			finally { Engine.AssetMode = was; }
		}

		/// <summary>Builds live objects as a scene load does: Awake and OnEnable run once all are made.</summary>
		public static void Build(Action build) { Engine.Build(build); }

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Engine.Frame(FrameTime);
		}

		public static void Run(float seconds)
		{
			double end = Engine.Time + seconds;
			while (Engine.Time < end - 1e-6) Engine.Frame(FrameTime);
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			double end = Engine.Time + maxSeconds;
			while (!done())
			{
				if (Engine.Time >= end) return false;
				Engine.Frame(FrameTime);
			}
			return true;
		}

		/// <summary>Sends a message to the touched object, as NGUI's camera does (OnPress, OnDrag, OnClick...).</summary>
		public static void Send(GameObject touched, string message, object arg = null) { touched.SendMessage(message, arg); }

		public static void Tap(GameObject touched)
		{
			Send(touched, "OnPress", true);
			Send(touched, "OnPress", false);
			Send(touched, "OnClick");
		}

		public static void Key(KeyCode key, bool down)
		{
			if (!down) Engine.Keys.Remove(key);
			else if (Engine.Keys.Add(key)) Engine.KeysDown.Add(key);
		}

		public static void FingerDown(int index, Vector2 position) { FingerGestures.Down(index, position); }
		public static void FingerMove(int index, Vector2 position) { FingerGestures.Move(index, position); }
		public static void FingerUp(int index, Vector2 position) { FingerGestures.Up(index, position); }
	}
}
