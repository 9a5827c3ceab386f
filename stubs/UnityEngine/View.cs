// Stand-in for Unity's prefab assets (the Unity engine can't be had here): a view file, in plain text, read into
// template GameObject trees that are not part of the scene (assets), as Instantiate's originals.
//
//   TitleWnd: TitleWnd UIWidget        a root: "Name: Component Component ..." (Transform is implied)
//     prefabs = TitleItem              "field = value" sets that field (or property) on the object's components;
//     active = false                   "active", "tag" and "layer" set the GameObject's own state
//     LabelVersion: UILabel            a child: two more spaces of indent per level
//   TitleItem: UIWidget                further roots: prefabs that the first one refers to
//
// A value is a number, true/false, an enum member, a string ("quotes" optional), numbers apart by spaces for a
// Vector2/3/4, Color or Rect, a path under this root or the name of another root for an object reference (for a
// Material: the material of that object's renderer; for a RuntimeAnimatorController: the names of its clips, the
// first where it starts, "A>B" where state A goes on to state B at its end), and items apart by commas for an array
// or List.
// Lines starting with # are comments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class View
	{
		private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

		private sealed class Assignment
		{
			public GameObject target;
			public GameObject root;
			public string field;
			public string value;
			public int line;
		}

		public static List<GameObject> Parse(string text, string source)
		{
			List<GameObject> roots = new List<GameObject>();
			List<GameObject> stack = new List<GameObject>();
			List<Assignment> assignments = new List<Assignment>();
			string[] lines = text.Replace("\r", "").Split('\n');
			for (int n = 0; n < lines.Length; ++n)
			{
				string raw = lines[n];
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int indent = 0;
				while (indent < raw.Length && raw[indent] == ' ') ++indent;
				int depth = indent / 2;
				int equals = line.IndexOf(" = ", StringComparison.Ordinal);
				int colon = line.IndexOf(':');
				if (equals > 0 && (colon < 0 || equals < colon))
				{
					if (depth < 1 || depth > stack.Count) throw new FormatException(source + ":" + (n + 1) + ": field without an object");
					assignments.Add(new Assignment
					{
						target = stack[depth - 1],
						root = stack[0],
						field = line.Substring(0, equals).Trim(),
						value = line.Substring(equals + 3).Trim(),
						line = n + 1
					});
					continue;
				}
				if (depth > stack.Count) throw new FormatException(source + ":" + (n + 1) + ": indent skips a level");
				string name = colon < 0 ? line : line.Substring(0, colon).Trim();
				GameObject go = new GameObject(name, true);
				if (colon >= 0)
				{
					foreach (string typeName in line.Substring(colon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
					{
						Type type = ComponentType(typeName);
						if (type == null) throw new FormatException(source + ":" + (n + 1) + ": no component type " + typeName);
						if (type != typeof(Transform)) go.AddComponent(type);
					}
				}
				stack.RemoveRange(depth, stack.Count - depth);
				if (depth == 0) roots.Add(go);
				else go.transform.SetParent(stack[depth - 1].transform, false);
				stack.Add(go);
			}
			foreach (Assignment a in assignments)
			{
				try
				{
					Assign(a, roots);
				}
				catch (Exception e) when (!(e is FormatException))
				{
					throw new FormatException(source + ":" + a.line + ": " + a.field + " = " + a.value + ": " + e.Message, e);
				}
			}
			return roots;
		}

		public static List<GameObject> Load(string path)
		{
			return Parse(File.ReadAllText(path), path);
		}

		public static Type ComponentType(string name)
		{
			Type found;
			if (componentTypes.TryGetValue(name, out found)) return found;
			LoadReferences(Assembly.GetEntryAssembly());
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
				foreach (Type t in types)
				{
					if (t.Name != name || !typeof(Component).IsAssignableFrom(t)) continue;
					if (found == null || t.Namespace == null) found = t;
				}
			}
			componentTypes[name] = found;
			return found;
		}

		// The game's assembly is loaded only once a type of it is used: load what the program refers to.
		private static void LoadReferences(Assembly program)
		{
			if (program == null) return;
			foreach (AssemblyName reference in program.GetReferencedAssemblies())
			{
				try { Assembly.Load(reference); }
				catch (Exception) { }
			}
		}

		private static void Assign(Assignment a, List<GameObject> roots)
		{
			GameObject go = a.target;
			switch (a.field)
			{
				case "active": go.SetActive(bool.Parse(a.value)); return;
				case "tag": go.tag = a.value; return;
				case "layer": go.layer = int.Parse(a.value, CultureInfo.InvariantCulture); return;
			}
			foreach (Component c in go.components)
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					FieldInfo field = t.GetField(a.field, flags);
					if (field != null)
					{
						field.SetValue(c, Convert(a.value, field.FieldType, a.root, roots));
						return;
					}
					PropertyInfo property = t.GetProperty(a.field, flags);
					if (property != null && property.CanWrite)
					{
						property.SetValue(c, Convert(a.value, property.PropertyType, a.root, roots));
						return;
					}
				}
			}
			throw new FormatException("line " + a.line + ": no field " + a.field + " on " + go.name);
		}

		private static object Convert(string value, Type type, GameObject root, List<GameObject> roots)
		{
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				string[] items = value.Length == 0 ? new string[0] : value.Split(',');
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (string item in items) list.Add(Convert(item.Trim(), element, root, roots));
				if (!type.IsArray) return list;
				Array array = Array.CreateInstance(element, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			if (type == typeof(string))
			{
				if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"') value = value.Substring(1, value.Length - 2);
				return value.Replace("\\n", "\n");
			}
			if (type.IsEnum) return Enum.Parse(type, value);
			if (type == typeof(bool)) return bool.Parse(value);
			if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color) || type == typeof(Rect) || type == typeof(Quaternion))
			{
				float[] f = Array.ConvertAll(value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
				float At(int i) { return i < f.Length ? f[i] : (type == typeof(Color) ? 1f : 0f); }
				if (type == typeof(Vector2)) return new Vector2(At(0), At(1));
				if (type == typeof(Vector3)) return new Vector3(At(0), At(1), At(2));
				if (type == typeof(Vector4)) return new Vector4(At(0), At(1), At(2), At(3));
				if (type == typeof(Color)) return new Color(At(0), At(1), At(2), At(3));
				if (type == typeof(Rect)) return new Rect(At(0), At(1), At(2), At(3));
				return Quaternion.Euler(At(0), At(1), At(2));
			}
			if (type == typeof(RuntimeAnimatorController))
			{
				// an animator controller asset: the names of its clips; "A>B" goes on from state A to state B at A's end
				List<AnimationClip> clips = new List<AnimationClip>();
				foreach (string path in value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] names = path.Split('>');
					for (int i = 0; i < names.Length; ++i) clips.Add(new AnimationClip { name = names[i], next = i + 1 < names.Length ? names[i + 1] : null });
				}
				return new RuntimeAnimatorController { animationClips = clips.ToArray() };
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (value.Length == 0 || value == "null") return null;
				GameObject go = Resolve(value, root, roots);
				if (go == null) throw new FormatException("no object " + value);
				if (type == typeof(GameObject) || type == typeof(Object)) return go;
				if (type == typeof(Material))
				{
					// a material asset: the one that the named object's renderer draws with
					Renderer renderer = go.GetComponent<Renderer>();
					if (renderer == null) throw new FormatException(value + " has no Renderer for its material");
					return renderer.sharedMaterial;
				}
				Component c = go.GetComponent(type);
				if (c == null) throw new FormatException(value + " has no " + type.Name);
				return c;
			}
			throw new FormatException("can't set a " + type.Name + " from a view");
		}

		private static GameObject Resolve(string path, GameObject root, List<GameObject> roots)
		{
			if (path == root.name) return root;
			Transform inTree = root.transform.Find(path);
			if (inTree != null) return inTree.gameObject;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject other in roots)
			{
				if (other.name != first) continue;
				if (slash < 0) return other;
				Transform t = other.transform.Find(path.Substring(slash + 1));
				return t == null ? null : t.gameObject;
			}
			return null;
		}
	}
}
