// Stand-in for the Unity engine's static services: Application (scene loads, OpenURL, Quit and the
// host's settings), Screen, Time, Input, PlayerPrefs kept in a file across runs, Resources, Debug,
// GUI, Caching, and the Android bridge, whose activity answers purchase calls unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
	public enum SystemLanguage { English, Chinese }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }
	public enum KeyCode { None, Escape }

	public sealed class AsyncOperation : YieldInstruction
	{
		internal bool m_Additive;
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

		public static string loadedLevelName { get { return Engine.LoadedLevel; } }
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static SystemLanguage systemLanguage { get { return Host.Language; } }
		public static NetworkReachability internetReachability { get { return Host.Reachability; } }
		public static string streamingAssetsPath { get { return Host.StreamingAssetsPath; } }

		public static void LoadLevel(string name) { LoadLevelAsync(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Load(levelName, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Load(levelName, true); }

		static AsyncOperation Load(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation { m_Additive = additive };
			Engine.Loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		/// <summary>
		/// Both only log. Unlike Unity, no URL is opened, and the player keeps running after Quit.
		/// </summary>
		public static void OpenURL(string url) { Engine.Log("open url: " + url); }
		public static void Quit() { Engine.Log("quit"); }
	}

	public static class Screen
	{
		public static int width { get { return Host.ScreenWidth; } }
		public static int height { get { return Host.ScreenHeight; } }
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.Time; } }
		public static float deltaTime { get { return Engine.InFixed ? Physics2D.Step : Engine.DeltaTime; } }
		public static float fixedDeltaTime { get { return Physics2D.Step; } }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.KeysDown.Contains(key); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
					s_Values = File.Exists(Host.PlayerPrefsPath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Host.PlayerPrefsPath))
						: new Dictionary<string, string>();
				return s_Values;
			}
		}

		internal static void Reload() { s_Values = null; }

		/// <summary>
		/// Each Set writes the whole file at once, whereas Unity keeps changes in memory until
		/// PlayerPrefs.Save or quitting.
		/// </summary>
		static void Set(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Host.PlayerPrefsPath)));
			File.WriteAllText(Host.PlayerPrefsPath, JsonSerializer.Serialize(Values));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object asset;
			return Engine.Assets.TryGetValue(path, out asset) ? asset : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>
		/// Nothing is unloaded here and the operation is done at once, whereas Unity frees unused
		/// assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log("log: " + message); }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className) { }

		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(fieldName); }

		public void Call(string methodName, params object[] args)
		{
			// Unlike Unity, no Java is reached: the call is only logged. HWPay and HWCheckPay each
			// get a posted answer of "false" sent to MgrUnlock, as for a buyer who has not paid.
			Engine.Log("android: " + methodName + "(" + string.Join(", ", args) + ")");
			if (methodName == "HWPay") Engine.Posted.Add(() => Engine.SendTo("MgrUnlock", "PaySuccess", "false"));
			if (methodName == "HWCheckPay") Engine.Posted.Add(() => Engine.SendTo("MgrUnlock", "CheckPayResultInfo", "false"));
		}
	}

	public sealed class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
