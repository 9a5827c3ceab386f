using UnityEngine;
using System.IO;
using System.Text;

//---------------------------------
//Name: FileAccessor
//Desc: reads and writes whole text files.
//---------------------------------
public class FileAccessor : MonoSingleton<FileAccessor>
{
	// 파일이 없으면 빈 문자열.
	public string readStringFromFile(string path)
	{
		if (File.Exists(path) == false)
			return string.Empty;

		return File.ReadAllText(path, Encoding.UTF8);
	}

	public void writeStringToFile(string text, string path, FileMode mode)
	{
		using (FileStream fileStream = new FileStream(path, mode, FileAccess.Write))
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			fileStream.Write(bytes, 0, bytes.Length);
		}
	}
}
