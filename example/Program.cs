// The start: does Unity's part and no more. It registers the App prefab and the scenes Splash, Logo
// and Title, loads Splash, steps frames until the Title screen is up and prints what happened.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	/// <summary>
	/// Steps the game through Host.RunUntil with 20 as its limit and prints the game time and the
	/// step, adding NOT SEEN when done never held. It returns whether done held.
	/// </summary>
	static bool Until(string what, Func<bool> done)
	{
		bool ok = Host.RunUntil(done, 20f);
		Console.WriteLine("[" + Time.time.ToString("F2") + " s] " + what + (ok ? "" : ": NOT SEEN"));
		return ok;
	}

	public static int Main(string[] args)
	{
		Boot.Register(ExportType.GoogleFree);
		Application.LoadLevel("Splash");
		Host.Step(2);
		App app = Object.FindObjectOfType<App>();
		// Counts the App objects and names every MonoBehaviour on App or below it whose type name
		// starts with Mgr, such as MgrData from the prefab.
		Console.WriteLine("App made: " + Object.FindObjectsOfType<App>().Length + ", its managers: " + string.Join(", ",
			app.GetComponentsInChildren<MonoBehaviour>().Where(c => c.GetType().Name.StartsWith("Mgr")).Select(c => c.GetType().Name)));
		Transform logo = Object.FindObjectOfType<SplashScreen>()._Calsafen.transform;
		// The test is exact equality, so the slide must end exactly on y 5.
		bool ok = Until("the splash logo slid from y 20 down to y 5", () => logo.position.y == 5);
		// The &= operator still runs each later Until after a miss, so every step is printed and
		// any miss makes the exit code 1.
		ok &= Until("Logo loaded", () => Application.loadedLevelName == "Logo");
		LogoTrain train = Object.FindObjectOfType<LogoTrain>();
		ok &= Until("the logo train stopped at its trigger", () => train.m_Speed == 0 && train.m_Parts.m_Head.rigidbody2D.isKinematic);
		ok &= Until("the logo train animates", () => train.m_Anim.m_IsPlaying);
		ok &= Until("the logo train drives on", () => train.m_Speed < 0 && !train.m_Anim.m_IsPlaying);
		ok &= Until("Title loaded", () => Application.loadedLevelName == "Title");
		// Runs three more seconds of the game before the Title objects below are read.
		Host.Run(3f);
		MS_Title title = Object.FindObjectOfType<MS_Title>();
		AudioSource music = title.GetComponent<AudioSource>();
		Console.WriteLine("Title's Init: " + music.clip.name + " playing " + music.isPlaying + "; background layers at x "
			+ string.Join(", ", Object.FindObjectsOfType<MoveItem>().Select(m => m.transform.localPosition.x.ToString("F1"))));
		AdButton ad = Object.FindObjectOfType<AdButton>();
		Console.WriteLine(ad == null ? "ad button: gone (no network; set WWW_SERVER to the ad server stand-in)"
			: "ad button: " + ad._Button.GetComponent<UITexture>().width + " x " + ad._Button.GetComponent<UITexture>().height);
		Console.WriteLine("logo objects left: " + (Object.FindObjectsOfType<MS_Logo>().Length + Object.FindObjectsOfType<LogoTrain>().Length));
		// Apps counts the App objects after the scene changes; exceptions counts the Host.Log
		// lines that start with "exception".
		Console.WriteLine("Apps: " + Object.FindObjectsOfType<App>().Length + ", exceptions: " + Host.Log.Count(l => l.StartsWith("exception")));
		return ok ? 0 : 1;
	}
}
