// Stand-in for the patch and notice web server (the game's web server can't be had here): serves a folder over HTTP
// on loopback. At start the folder gets the notice files from Assets/Notice and, in update/, the patch made from the
// bundle files in Assets/ by the game's own UpdateMaker steps (pack, list with CRCs, prepare_update.txt).
using System;
using System.IO;
using System.Net;
using System.Threading;

public class Web
{
	// The patch's folder name: packs are "<Folder>.<n>.jp" and the list "update.<Folder>.jp" (UpdateMaker's naming).
	public const string PatchFolder = "1.0";

	private readonly HttpListener listener = new HttpListener();
	private readonly string root;

	public Web(string root, int port)
	{
		this.root = Path.GetFullPath(root);
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public void Start()
	{
		listener.Start();
		Thread thread = new Thread(Serve);
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	private void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(_ => Respond(context));
		}
	}

	private void Respond(HttpListenerContext context)
	{
		string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
		try
		{
			if (path.StartsWith(root) && File.Exists(path))
			{
				byte[] bytes = File.ReadAllBytes(path);
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			else
			{
				context.Response.StatusCode = 404;
			}
			context.Response.Close();
		}
		catch (Exception)
		{
		}
	}

	// Fills the web folder: notice files, then the patch of every bundle file (.jb) under assets.
	public static void Make(string root, string assets)
	{
		if (Directory.Exists(root)) Directory.Delete(root, true);
		Copy(Path.Combine(assets, "Notice"), Path.Combine(root, "notice"), "*");

		string update = Path.Combine(Path.GetFullPath(root), "update");
		Copy(assets, Path.Combine(update, PatchFolder), "*.jb");

		XmlAdmin admin = new XmlAdmin();
		admin.uploadPath = update.Replace('\\', '/');
		UpdateMaker maker = new UpdateMaker(admin);
		UpdateMakerZipSplitFiles zipSplitFiles = new UpdateMakerZipSplitFiles();
		UpdateMakerMakeNewUpdateInfo makeNewUpdateInfo = new UpdateMakerMakeNewUpdateInfo();
		UpdateMakerCombineUpdateInfo combineUpdateInfo = new UpdateMakerCombineUpdateInfo();
		UpdateMakerWriteUpdateInfo writeUpdateInfo = new UpdateMakerWriteUpdateInfo();
		zipSplitFiles.Init(maker);
		makeNewUpdateInfo.Init(maker);
		combineUpdateInfo.Init(maker);
		writeUpdateInfo.Init(maker);
		if (!zipSplitFiles.Do() || !makeNewUpdateInfo.Do() || !combineUpdateInfo.Do() || !writeUpdateInfo.Do())
			throw new InvalidOperationException("the patch could not be made from " + assets);
	}

	private static void Copy(string from, string to, string pattern)
	{
		if (!Directory.Exists(from)) return;
		foreach (string file in Directory.GetFiles(from, pattern, SearchOption.AllDirectories))
		{
			string relative = Path.GetRelativePath(from, file);
			if (relative.StartsWith("Resources") || relative.StartsWith("Prefabs")) continue;
			string target = Path.Combine(to, relative);
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target, true);
		}
	}
}
