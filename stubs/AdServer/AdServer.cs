// Stand-in for the ad server and the purchase-restore server that the game names: a small HTTP
// server bound to 127.0.0.1. GET serves the files of its folder by URL path (ad/AdConfig.json and
// the placeholder textures under ad/Texture/); POST /recoveryBuy answers "false", as the restore
// server does for a buyer who has not paid. Runs and tests point the game at it with WWW_SERVER.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class AdServer
{
	/// <summary>Serves the folder at http://127.0.0.1:port/ on a background thread until the process ends.</summary>
	public static HttpListener Start(int port, string folder)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (HttpListenerException) { return; }
				Answer(context, folder);
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	static void Answer(HttpListenerContext context, string folder)
	{
		string path = context.Request.Url.AbsolutePath;
		byte[] body = null;
		if (context.Request.HttpMethod == "POST" && path == "/recoveryBuy")
			body = Encoding.UTF8.GetBytes("false");
		else if (context.Request.HttpMethod == "GET")
		{
			string file = Path.GetFullPath(Path.Combine(folder, path.TrimStart('/')));
			if (file.StartsWith(Path.GetFullPath(folder)) && File.Exists(file)) body = File.ReadAllBytes(file);
		}
		context.Response.StatusCode = body == null ? 404 : 200;
		if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
		Start(port, AppContext.BaseDirectory);
		Console.WriteLine("ad server stand-in on http://127.0.0.1:" + port + "/ (Ctrl+C ends it)");
		Thread.Sleep(Timeout.Infinite);
	}
}
