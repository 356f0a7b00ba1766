// Test helpers shared by several tests: the Loading scene, the UI root with its camera, and the
// prefabs "Lock/NumLockView" and "Lock/UnlockView" with the objects their scripts look up.
using UnityEngine;

public static class Scenes
{
	/// <summary>Registers the Loading scene: MgrLoading, which loads MgrData.m_LoadingLevelName additively.</summary>
	public static void Loading()
	{
		Host.Scene("Loading", () => Boot.Make("Loading", null, typeof(MgrLoading)));
	}

	/// <summary>A UI root (NGUI's 2/768 scale) with the main camera.</summary>
	public static GameObject UIRoot()
	{
		GameObject root = Boot.Make("UI Root", null, typeof(UIRoot));
		root.transform.localScale = Vector3.one * (2f / 768);
		Boot.Make("Camera", root, typeof(Camera)).tag = "MainCamera";
		return root;
	}

	/// <summary>Registers both lock prefabs.</summary>
	public static void Locks()
	{
		Boot.Clips("button_press");
		Host.Prefab("Lock/NumLockView", () =>
		{
			GameObject go = Boot.Make("NumLockView", null, typeof(NumLockView), typeof(Animator));
			NumLockView view = go.GetComponent<NumLockView>();
			view._Close = Boot.Make("Close", go);
			view._AddNum1 = Boot.Make("Num1", go, typeof(UILabel)).GetComponent<UILabel>();
			view._AddNum2 = Boot.Make("Num2", go, typeof(UILabel)).GetComponent<UILabel>();
			view._QuePos = Boot.Make("Question", go, new Vector3(0, 100, 0)).transform;
			view._HiEn = Boot.Make("HiEn", go);
			view._HiCn = Boot.Make("HiCn", go);
			view._Anses = new GameObject[3];
			view._AnsNums = new UILabel[3];
			for (int i = 0; i < 3; i++)
			{
				view._Anses[i] = Boot.Make("Answer" + i, go, new Vector3(i * 100 - 100, -100, 0));
				view._AnsNums[i] = Boot.Make("Num", view._Anses[i], typeof(UILabel)).GetComponent<UILabel>();
			}
			return go;
		});
		Host.Prefab("Lock/UnlockView", () =>
		{
			GameObject go = Boot.Make("UnlockView", null, typeof(UnlockView));
			UnlockView view = go.GetComponent<UnlockView>();
			view._Close = Boot.Make("Close", go);
			view._Get = Boot.Make("Get", go);
			view._Restore = Boot.Make("Restore", go);
			view._Waite = Boot.Make("Waite", go);
			view._Waite.SetActive(false);
			view._Chinese = Boot.Make("Chinese", go);
			view._English = Boot.Make("English", go);
			view._ChinesePrice = Boot.Make("Price", view._Chinese, typeof(UILabel)).GetComponent<UILabel>();
			view._EnglishPrice = Boot.Make("Price", view._English, typeof(UILabel)).GetComponent<UILabel>();
			view._Restores = new[] { Boot.Make("RestoreWord", view._Restore) };
			view._Laters = new[] { Boot.Make("Later", go) };
			return go;
		});
	}
}
