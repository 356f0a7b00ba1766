// Stand-in for the Unity engine's WWW, WWWForm and AssetBundle. file:// reads a file; http:// goes
// over HTTP to the host setting WWW_SERVER, which takes the place of every URL's scheme, host and
// port, so no run reaches the hosts the code names. A request completes before the constructor
// returns. texture reads a PNG's or JPEG's width and height; assetBundle reads a stand-in bundle, a
// zip whose entries are named by asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly byte[] m_Bytes;

		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public ThreadPriority threadPriority { get; set; }
		public string text { get { return m_Bytes == null ? "" : Encoding.UTF8.GetString(m_Bytes); } }
		public Texture2D texture { get { return Image(m_Bytes); } }
		public AssetBundle assetBundle { get { return m_Bytes == null ? null : new AssetBundle(m_Bytes); } }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			Engine.Log("www: " + (form == null ? "GET " : "POST ") + url);
			try
			{
				if (!url.StartsWith("http://") && !url.StartsWith("https://"))
				{
					m_Bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
					return;
				}
				if (string.IsNullOrEmpty(Host.WwwServer))
				{
					error = "Could not resolve host: WWW_SERVER is not set";
					return;
				}
				string local = Host.WwwServer.TrimEnd('/') + new Uri(url).PathAndQuery;
				HttpResponseMessage response = form == null ? s_Client.GetAsync(local).Result
					: s_Client.PostAsync(local, new FormUrlEncodedContent(form.m_Fields)).Result;
				if (response.IsSuccessStatusCode) m_Bytes = response.Content.ReadAsByteArrayAsync().Result;
				else error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		public void Dispose() { }

		internal static Texture2D Image(byte[] b)
		{
			if (b == null || b.Length < 24) return null;
			if (b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				return new Texture2D(BigEndian(b, 16, 4), BigEndian(b, 20, 4));
			if (b[0] != 0xFF || b[1] != 0xD8) return null;
			for (int i = 2; i + 9 < b.Length;)
			{
				if (b[i] != 0xFF) { i++; continue; }
				int marker = b[i + 1];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					return new Texture2D(BigEndian(b, i + 7, 2), BigEndian(b, i + 5, 2));
				i += 2 + BigEndian(b, i + 2, 2);
			}
			return null;
		}

		static int BigEndian(byte[] b, int at, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++) v = v << 8 | b[at + i];
			return v;
		}
	}

	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>();
		readonly List<Object> m_Loaded = new List<Object>();

		internal AssetBundle(byte[] zip)
		{
			using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					MemoryStream data = new MemoryStream();
					using (Stream s = entry.Open()) s.CopyTo(data);
					m_Entries[entry.FullName] = data.ToArray();
				}
		}

		/// <summary>
		/// An entry that is not a PNG or JPEG gives null here, unlike Unity's AssetBundle.Load,
		/// which returns the named asset whatever its type.
		/// </summary>
		public Object Load(string name)
		{
			byte[] data;
			if (!m_Entries.TryGetValue(name, out data)) return null;
			Texture2D tex = WWW.Image(data);
			if (tex != null) tex.name = name;
			m_Loaded.Add(tex);
			return tex;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in m_Loaded) Engine.DestroyNow(o);
			m_Entries.Clear();
			m_Destroyed = true;
		}
	}
}
