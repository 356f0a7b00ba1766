// Base of the tests: each starts a fresh run of the engine stand-in with its own PlayerPrefs file,
// and fails when a script threw (the engine logs a script's exception and goes on, as Unity does).
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string m_Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

	protected GameTest()
	{
		Host.Reset();
		Host.PlayerPrefsPath = m_Prefs;
	}

	public virtual void Dispose()
	{
		File.Delete(m_Prefs);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("exception"));
	}

	/// <summary>The index of the first log line that starts with the text, after the given index.</summary>
	protected static int Logged(string start, int after = -1)
	{
		for (int i = after + 1; i < Host.Log.Count; i++)
			if (Host.Log[i].StartsWith(start)) return i;
		return -1;
	}
}
