using System.Diagnostics;
using System.IO;
using Xunit;

public class PatchTests
{
	// A bundle changed after the first patch: the game's UpdateMaker makes a new list and uploads it through FTP (Debian's
	// python3-pyftpdlib), then the game's Updater sees the file's CRC as stale and downloads it.
	[Fact]
	public void AChangedBundleIsUploadedAndDownloaded()
	{
		using (World world = new World(ownWeb: true))
		{
			string data = Path.Combine(world.Folder, "data");
			// The first patch fills the data folder that the changed bundle is compared against.
			world.Start().Patch();

			string upload = Path.Combine(world.Folder, "upload");
			Directory.CreateDirectory(Path.Combine(upload, "1.1", "x"));
			// The appended comment changes the content, and so the file's CRC.
			string changed = File.ReadAllText(Path.Combine(data, "files", "x", "xslang.jb")) + "<!-- changed -->";
			File.WriteAllText(Path.Combine(upload, "1.1", "x", "xslang.jb"), changed);

			int ftpPort = World.FreePort();
			using (Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3",
				"-m pyftpdlib -i 127.0.0.1 -p " + ftpPort + " -w -u patch -P patch -d " + Path.Combine(world.WebFolder, "update"))
				{ RedirectStandardError = true }))
			{
				// Waits for the server's start line, so that PatchMaker never connects before it
				// listens.
				while (!ftp.StandardError.ReadLine().Contains("starting FTP server")) { }
				XmlAdmin admin = new XmlAdmin
				{
					uploadPath = upload,
					updateInfoPath = Path.Combine(world.Folder, "info"),
					updateFTP = "ftp://127.0.0.1:" + ftpPort,
					ftpUserName = "patch",
					ftpuserPassword = "patch",
					url = world.Url + "update/",
					cdn = world.Url + "update/"
				};
				PatchMaker.Make(admin);
				ftp.Kill();
			}

			// A second start patches again and must fetch the changed bundle.
			world.Start().Patch();
			Assert.Equal(changed, File.ReadAllText(Path.Combine(data, "files", "x", "xslang.jb")));
		}
	}
}
