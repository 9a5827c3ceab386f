// Stand-in for UnityEngine.GameObject (the Unity engine can't be had here): components, tag, layer, active state,
// and the scene lookups; life-cycle messages go through Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool isAsset;
		[NonSerialized] private bool active = true;
		[NonSerialized] private Transform theTransform;

		/// <summary>
		/// Any string can be stored and matched here. Unity throws when a tag that is not defined
		/// in the project is assigned, and this stub never checks.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here. Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type type in components) AddComponent(type);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			theTransform = new Transform();
			theTransform.owner = this;
			components.Add(theTransform);
			if (!asset) Engine.Register(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return theTransform; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!active || destroyed) return false;
				Transform parent = theTransform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool before = activeInHierarchy;
			active = value;
			Engine.RefreshActive(this, before);
		}

		/// <summary>
		/// This is plain string equality, so a tag that is not defined simply gives false here,
		/// where Unity logs an error about the undefined tag.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: not a component type: " + componentType);
				return null;
			}
			if (componentType == typeof(Transform)) return theTransform;
			Component component = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(component);
			if (!isAsset && activeInHierarchy) Engine.Awaken(component);
			return component;
		}

		internal void AttachComponent(Component component)
		{
			component.owner = this;
			components.Add(component);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		/// <summary>
		/// Any T is accepted here, and default comes back when nothing matches. Unity throws an
		/// ArgumentException when T is neither a Component type nor an interface.
		/// </summary>
		public T GetComponent<T>()
		{
			object c = GetComponent(typeof(T));
			return c == null ? default(T) : (T)c;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c.GetType().Name == type) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T t) found.Add(t);
			}
			return found.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !ActiveForSearch()) return null;
			Component own = GetComponent(type);
			if (own != null) return own;
			foreach (Transform child in theTransform.children)
			{
				Component found = child.gameObject.GetComponentInChildren(type, includeInactive);
				if (found != null) return found;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			object c = GetComponentInChildren(typeof(T), includeInactive);
			return c == null ? default(T) : (T)c;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !ActiveForSearch()) return;
			found.AddRange(GetComponents<T>());
			foreach (Transform child in theTransform.children)
			{
				child.gameObject.CollectInChildren(found, includeInactive);
			}
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = theTransform; t != null; t = t.parent)
			{
				if (!t.gameObject.ActiveForSearch()) continue;
				Component found = t.gameObject.GetComponent(type);
				if (found != null) return found;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			object c = GetComponentInParent(typeof(T));
			return c == null ? default(T) : (T)c;
		}

		public T[] GetComponentsInParent<T>()
		{
			return GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			for (Transform t = theTransform; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.ActiveForSearch()) found.AddRange(t.gameObject.GetComponents<T>());
			}
			return found.ToArray();
		}

		// Prefab templates are searched as if active, like Unity searches a prefab asset.
		private bool ActiveForSearch()
		{
			return isAsset ? active : activeInHierarchy;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					string trimmed = name.TrimStart('/');
					if (go.transform.parent == null)
					{
						int slash = trimmed.IndexOf('/');
						if (trimmed.Substring(0, slash) != go.name) continue;
						Transform found = go.transform.Find(trimmed.Substring(slash + 1));
						if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
					}
				}
				else if (go.name == name)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws a
		/// UnityException.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.tag == tag && go.activeInHierarchy) return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, where Unity throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			}
			return found.ToArray();
		}
	}
}
