// Stand-in for UnityEngine's Resources, TextAsset and AssetBundle (the Unity engine can't be had here).
// Resources.Load reads Assets/Resources/<path> (.xml, .txt, .bytes: a TextAsset; .view: a GameObject template).
// A bundle file (.jb) here is the asset itself in plain form: XML or text, a view file, or an empty file for a sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Text assets wrap raw bytes. Resources and AssetBundle resolve a name to a text asset, a view
	/// template or a placeholder object, depending on the type asked for.
	/// </summary>
	public class TextAsset : Object
	{
		private readonly byte[] data;

		public TextAsset(byte[] data)
		{
			this.data = data;
		}

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
		{
		}

		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}

	public static class Resources
	{
		private static readonly string[] textExtensions = { ".xml", ".txt", ".bytes" };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string basePath = Path.Combine(Application.dataPath, "Resources", path);
			if (systemTypeInstance != typeof(TextAsset) && File.Exists(basePath + ".view"))
			{
				List<GameObject> roots = View.Load(basePath + ".view");
				return Asset.Pick(roots, Path.GetFileName(path), systemTypeInstance);
			}
			foreach (string extension in textExtensions)
			{
				string file = FindFile(basePath + extension);
				if (file != null)
				{
					TextAsset asset = new TextAsset(File.ReadAllBytes(file));
					asset.name = Path.GetFileName(path);
					return asset;
				}
			}
			return null;
		}

		// Unity's Resources paths don't care for case; this machine's files do.
		private static string FindFile(string path)
		{
			if (File.Exists(path)) return path;
			string dir = Path.GetDirectoryName(path);
			if (!Directory.Exists(dir))
			{
				string parent = Path.GetDirectoryName(dir);
				if (parent == null || !Directory.Exists(parent)) return null;
				string match = Array.Find(Directory.GetDirectories(parent), d => string.Equals(Path.GetFileName(d), Path.GetFileName(dir), StringComparison.OrdinalIgnoreCase));
				if (match == null) return null;
				dir = match;
			}
			return Array.Find(Directory.GetFiles(dir), f => string.Equals(Path.GetFileName(f), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Unity frees unreferenced assets here, but this stub frees nothing and returns a new
		/// operation.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}

	internal static class Asset
	{
		internal static Object Pick(List<GameObject> roots, string name, Type type)
		{
			if (roots.Count == 0) return null;
			string wanted = name.TrimStart('_');
			GameObject root = roots.Find(r => string.Equals(r.name, wanted, StringComparison.OrdinalIgnoreCase)) ?? roots[0];
			if (type == null || type == typeof(Object) || type == typeof(GameObject)) return root;
			return typeof(Component).IsAssignableFrom(type) ? root.GetComponent(type) : null;
		}
	}

	public class AssetBundle : Object
	{
		private readonly string file;

		private AssetBundle(string file)
		{
			this.file = file;
			name = Path.GetFileNameWithoutExtension(file);
		}

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("AssetBundle not found: " + path);
				return null;
			}
			return new AssetBundle(path);
		}

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name, typeof(T)) as T;
		}

		public Object LoadAsset(string name, Type type)
		{
			if (type == typeof(TextAsset))
			{
				TextAsset text = new TextAsset(File.ReadAllBytes(file));
				text.name = name;
				return text;
			}
			if (type == typeof(AudioClip))
			{
				AudioClip clip = new AudioClip();
				clip.name = name;
				return clip;
			}
			if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				Texture2D texture = new Texture2D(1, 1);
				texture.name = name;
				return texture;
			}
			return Asset.Pick(View.Load(file), name, type);
		}

		/// <summary>
		/// The body is empty here, whereas Unity unloads the bundle and, if asked, the objects
		/// loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}
