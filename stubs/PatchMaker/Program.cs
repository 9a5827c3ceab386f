// Stand-in for the Unity editor's menu that ran the game's patch maker (the editor can't be had here):
// `PatchMaker [ADMIN_XML]` reads XmlAdmin (default Update/admin.xml, its folders taken from the working directory),
// creates the game's UpdateMaker and runs it to its end, as the editor window did. The new or changed bundle files
// wait in <uploadPath>/<Folder>/; the patch is uploaded to <updateFTP>.
using System;
using System.IO;

public static class PatchMaker
{
	public static void Make(XmlAdmin admin)
	{
		admin.uploadPath = Path.GetFullPath(admin.uploadPath).Replace('\\', '/').TrimEnd('/');
		admin.updateInfoPath = Path.GetFullPath(admin.updateInfoPath).Replace('\\', '/').TrimEnd('/') + "/";
		Directory.CreateDirectory(admin.uploadPath);
		Directory.CreateDirectory(admin.updateInfoPath);

		UpdateMaker maker = new UpdateMaker(admin);
		maker.TheLogFileName = admin.updateInfoPath + "upload.log";
		while (!maker.IsEnd) maker.Process();
	}

	public static int Main(string[] args)
	{
		string path = args.Length > 0 ? args[0] : XmlAdmin.AdminPath;
		XmlAdmin admin;
		MonoSingleton<XMLController>.Instance.ReadXML(out admin, path);
		if (admin == null)
		{
			Console.Error.WriteLine("can't read " + path);
			return 1;
		}
		Make(admin);
		return 0;
	}
}
