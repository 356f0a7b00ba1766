// A scene's atlases get their textures from the bundles under StreamingAssets/Scenes, then
// Event_InitAtlas starts the scripts that wait for it.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

public class BundleTests : GameTest
{
	/// <summary>
	/// Each test instance gets its own temp folder, which serves as StreamingAssetsPath; Dispose
	/// deletes it before the base class runs its checks.
	/// </summary>
	readonly string m_Assets = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid());

	public override void Dispose()
	{
		if (Directory.Exists(m_Assets)) Directory.Delete(m_Assets, true);
		base.Dispose();
	}

	// a stand-in bundle: a zip whose one entry, named by the asset, holds a PNG header of that size
	void WriteBundle(string name, int width, int height)
	{
		// 33 bytes leave room for the 16 bytes copied below, the width at offset 16 and the height
		// at 20; the rest stays zero.
		byte[] png = new byte[33];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(png, 0);
		// BitConverter uses the machine's byte order, and reversing it writes the most significant
		// byte first on a little-endian machine; for example, 512 becomes 00 00 02 00.
		BitConverter.GetBytes(width).Reverse().ToArray().CopyTo(png, 16);
		BitConverter.GetBytes(height).Reverse().ToArray().CopyTo(png, 20);
		Directory.CreateDirectory(Path.Combine(m_Assets, "Scenes"));
		// The zip file under Scenes and its single entry both take the atlas name.
		using (ZipArchive zip = ZipFile.Open(Path.Combine(m_Assets, "Scenes", name), ZipArchiveMode.Create))
		using (Stream s = zip.CreateEntry(name).Open())
			s.Write(png, 0, png.Length);
	}

	UIAtlas[] LoadSelectTrain(bool enableBundle)
	{
		// EnableBundle decides whether the atlases fetch bundles. A clone of the array goes into
		// the scene, so the test keeps its own references to inspect after leaving.
		Boot.AppPrefab(ExportType.GoogleFree).EnableBundle = enableBundle;
		Boot.Clips("train_select_loop");
		Host.StreamingAssetsPath = m_Assets;
		UIAtlas[] atlases = { Boot.Atlas("TrainAtlas"), Boot.Atlas("ButtonAtlas") };
		Host.Scene("SelectTrain", () => Boot.Make("MS_SelectTrain", null, typeof(MS_SelectTrain)).GetComponent<MS_SelectTrain>().m_Atlases = (UIAtlas[])atlases.Clone());
		Host.Scene("Empty", () => Boot.Make("Empty", null));
		Application.LoadLevel("SelectTrain");
		Host.Run(0.5f);
		return atlases;
	}

	[Fact]
	public void AtlasesTakeTheirBundlesTexturesBeforeTheWaitingScriptsStart()
	{
		WriteBundle("TrainAtlas", 512, 256);
		WriteBundle("ButtonAtlas", 128, 64);
		UIAtlas[] atlases = LoadSelectTrain(true);
		Assert.Equal(new[] { 512, 256, 128, 64 }, atlases.SelectMany(a => new[] { a.spriteMaterial.mainTexture.width, a.spriteMaterial.mainTexture.height }));
		Assert.Single(Host.Log, l => l.StartsWith("sound: train_select_loop"));
		// The looping sound may start only after the request for the second bundle, ButtonAtlas,
		// has been logged.
		Assert.True(Logged("sound: train_select_loop") > Logged("www: GET file://" + m_Assets + "/Scenes/ButtonAtlas"));
		App.Mgr.MgrScene.LoadLevel("Empty");
		Host.Run(0.5f);
		// Leaving the scene takes back the texture that the bundle gave TrainAtlas.
		Assert.Null(atlases[0].spriteMaterial.mainTexture);
	}

	[Fact]
	public void ASceneWithNoAtlasesStartsItsScriptsAndEndsTheLoading()
	{
		Boot.AppPrefab(ExportType.GoogleFree).EnableBundle = true;
		Boot.Clips("train_select_loop");
		Scenes.Loading();
		Host.Scene("SelectTrain", () => Boot.Make("MS_SelectTrain", null, typeof(MS_SelectTrain)));
		App.Mgr.MgrData.m_LoadingLevelName = "SelectTrain";
		Application.LoadLevel("Loading");
		Host.Run(1);
		Assert.True(Logged("sound: train_select_loop") > 0);
		Assert.Null(UnityEngine.Object.FindObjectOfType<MgrLoading>());
	}

	[Fact]
	public void WithoutBundlesNothingLoadsAndTheScriptsStartAtOnce()
	{
		LoadSelectTrain(false);
		Assert.Equal(-1, Logged("www:"));
		// With no www request at all, the sound is the very next log line after the scene load.
		Assert.Equal(Logged("scene loaded: SelectTrain") + 1, Logged("sound: train_select_loop"));
	}
}
