/*
 * Lazy component singleton: the first Instance access finds a T in the scene or creates a
 * GameObject named after T with one added. Init runs each time a new instance is cached.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T instance = null;
	public static T Instance
	{
		get
		{
			if (null == instance)
			{
				instance = FindObjectOfType(typeof(T)) as T;
				if (null == instance)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				instance.Init();
			}
			return instance;
		}
	}

	public virtual void Init()
	{
	}
}
