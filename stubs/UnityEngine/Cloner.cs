// Stand-in for Unity's Object.Instantiate (the Unity engine can't be had here): a deep copy of a GameObject tree.
// Like Unity, it copies the serialized fields (public or [SerializeField], not [NonSerialized]) of every component,
// clones their lists, arrays and [Serializable] classes, and points references inside the tree at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

		internal static Transform TransformOf(Object obj)
		{
			if (obj is GameObject go) return go.transform;
			if (obj is Component c) return c.transform;
			return null;
		}

		internal static Object Instantiate(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// An object that is neither a GameObject nor a Component comes back as itself, while
			// Unity copies it, as it does a ScriptableObject or a material.
			if (source == null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject clone = CopyObjects(source, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
			}
			if (parent != null) clone.transform.SetParent(parent, false);
			if (clone.activeInHierarchy) AwakeTree(clone);
			return map[original];
		}

		private static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			if (!source.activeSelf) copy.SetActive(false);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component component = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.AttachComponent(component);
				map[c] = component;
			}
			foreach (Transform child in source.transform.children)
			{
				if (child.destroyed) continue;
				GameObject childCopy = CopyObjects(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		private static void AwakeTree(GameObject go)
		{
			if (!go.activeSelf) return;
			foreach (Component c in go.components.ToArray()) Engine.Awaken(c);
			foreach (Transform child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
		}

		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (serializedFields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			}
			fields = list.ToArray();
			serializedFields[type] = fields;
			return fields;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object value = f.GetValue(from);
				object copied;
				if (CopyValue(value, f.FieldType, map, depth, out copied)) f.SetValue(to, copied);
			}
		}

		// False when the value is of a kind Unity does not serialize: the copy keeps its constructor's value.
		private static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object copied)
		{
			copied = value;
			// A null field stays null in the copy, while Unity's serializer gives a field of a
			// [Serializable] class a new instance.
			if (value == null) return true;
			if (value is Object obj)
			{
				Object mapped;
				if (map.TryGetValue(obj, out mapped)) copied = mapped;
				return true;
			}
			Type valueType = value.GetType();
			if (valueType.IsPrimitive || valueType.IsEnum || value is string || value is decimal) return true;
			// Every struct is copied whole, even one without [Serializable], while Unity leaves
			// such a field at its default in the copy.
			if (valueType.IsValueType) return true;
			if (depth > 8) return false;
			if (value is Array array)
			{
				Type element = valueType.GetElementType();
				Array copy = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; ++i)
				{
					object item;
					if (CopyValue(array.GetValue(i), element, map, depth + 1, out item)) copy.SetValue(item, i);
				}
				copied = copy;
				return true;
			}
			if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = valueType.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(valueType);
				foreach (object item in (IList)value)
				{
					object itemCopy;
					copy.Add(CopyValue(item, element, map, depth + 1, out itemCopy) ? itemCopy : null);
				}
				copied = copy;
				return true;
			}
			if (valueType.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(valueType))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(valueType);
				ConstructorInfo ctor = valueType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null) ctor.Invoke(copy, null);
				CopyFields(value, copy, map, depth + 1);
				copied = copy;
				return true;
			}
			return false;
		}

		private sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
