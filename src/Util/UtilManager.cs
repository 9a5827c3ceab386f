/*
 * Shared helpers for finding scene components and named children, toggling and destroying
 * children, fading materials, building file paths under the persistent data folder, and re-linking
 * NGUI fonts and atlases on loaded prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class UtilManager : MonoSingleton<UtilManager>
{
	//***********************************************************
	// Fields
	//***********************************************************

	private	const	float			EqualDistance	= 0.001f;
	private	const	float			SemiTransparent	= 0.5f;

	/// <summary>
	/// Shared list used in order: ClearChildNames, then AddChildName for each name, then AddChilds.
	/// AddChilds does not clear it, so the names stay for the next call.
	/// </summary>
	private	List<string>	childNames	= new List<string>();

	//***********************************************************
	// Funtions
	//***********************************************************

	// 태그로 씬의 오브젝트를 찾아 컴포넌트를 돌려준다. 태그가 없으면 컴포넌트 이름이 태그.
	public T FindComponent<T>(string tag = null) where T : Component
	{
		// With no tag given, the type name is used as the tag, so FindComponent<FontManager>()
		// looks for the tag "FontManager". Unity throws if the tag is not defined.
		GameObject theGameObject = GameObject.FindWithTag(tag ?? typeof(T).Name);
		if (theGameObject == null)
			return null;
		return theGameObject.GetComponent<T>();
	}

	public T GetChild<T>(string path, Transform parent) where T : Component
	{
		if (parent == null)
			return null;
		// The path may go through several levels, such as "Panel/LabelTime", because
		// Transform.Find accepts slash-separated paths.
		Transform child = parent.Find(path);
		if (child == null)
			return null;
		return child.GetComponent<T>();
	}

	public T AddChildComponent<T>(string path, Transform parent) where T : Component
	{
		if (parent == null)
			return null;
		Transform child = parent.Find(path);
		if (child == null)
			return null;
		// Reuses a component already on the child and adds one only when it has none, so calling
		// this twice never adds a duplicate.
		T component = child.GetComponent<T>();
		if (component == null)
			component = child.gameObject.AddComponent<T>();
		return component;
	}

	public void ClearChildNames()
	{
		childNames.Clear();
	}

	public void AddChildName(string childName)
	{
		childNames.Add(childName);
	}

	public void AddChilds<T>(List<T> childs, Transform parent) where T : Component
	{
		foreach (string childName in childNames)
		{
			T child = GetChild<T>(childName, parent);
			if (child == null)
			{
				// A missing child is logged by name and skipped, so the list can gain fewer
				// entries than there are names. Found children are appended to what the list
				// already holds.
				MonoSingleton<CLog>.Instance.ErrorLog(childName);
				continue;
			}
			childs.Add(child);
		}
	}

	public string PersistentDataPath()
	{
		// The trailing separator is trimmed so that a rel starting with "/" joins with exactly one
		// slash.
		return Application.persistentDataPath.TrimEnd('/', '\\');
	}

	// rel은 항상 "/"로 시작한다: "/log/log.txt", "/save/...", "/files/..."
	public string GetFileFullName(string rel)
	{
		string fullName = PersistentDataPath() + rel;
		// Creates the parent folder as a side effect: "/log/log.txt" makes the log folder under
		// the persistent path.
		System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fullName));
		return fullName;
	}

	// min <= value < max
	public bool Compare(int value, int min, int max)
	{
		// Example: Compare(5, 0, 5) is false and Compare(0, 0, 5) is true.
		return min <= value && value < max;
	}

	public bool IsEqual(Vector3 a, Vector3 b)
	{
		return Vector3.Distance(a, b) < EqualDistance;
	}

	// 유닛의 모습(자식들)을 보이거나 감춘다. 유닛 자신(조준기, 행동)은 그대로 돈다: 손패의 카드도 조준한다.
	public void SetActiveObject(Transform target, bool active)
	{
		if (target == null)
			return;
		// The target itself is only switched on, never off: hiding turns off just its children, so
		// the target's own components keep running.
		if (active)
			target.gameObject.SetActive(true);
		SetActiveChilds(target, active);
	}

	public void SetActiveChilds(Transform parent, bool active)
	{
		if (parent == null)
			return;
		foreach (Transform child in parent)
			child.gameObject.SetActive(active);
	}

	public void DestroyChilds(Transform parent)
	{
		if (parent == null)
			return;
		// Destroy takes effect at the end of the frame, so the children are still present until
		// then.
		foreach (Transform child in parent)
			Destroy(child.gameObject);
	}

	public void SetSemiTransparent(Transform target, bool semiTransparent)
	{
		if (target == null)
			return;
		foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
		{
			// Reading renderer.materials gives this renderer its own material instances. The alpha
			// change, 0.5 when semiTransparent or 1 otherwise, therefore does not affect other
			// objects that share the material.
			foreach (Material material in renderer.materials)
			{
				Color color = material.color;
				color.a = semiTransparent ? SemiTransparent : 1.0f;
				material.color = color;
			}
		}
	}

	// 번들에서 읽은 프리팹의 라벨과 스프라이트에 폰트와 아틀라스를 다시 붙인다.
	public void SetFontAndAtlas(Transform root)
	{
		if (root == null)
			return;

		FontManager fontManager = FindComponent<FontManager>("FontManager");
		if (fontManager != null)
		{
			foreach (UILabel label in root.GetComponentsInChildren<UILabel>(true))
				label.bitmapFont = fontManager.Load(label.TheFontType);
		}

		// If a manager is not found, that whole pass is skipped. A sprite whose atlas cannot be
		// loaded keeps its current atlas.
		AtlasManager atlasManager = FindComponent<AtlasManager>("AtlasManager");
		if (atlasManager != null)
		{
			foreach (UISprite sprite in root.GetComponentsInChildren<UISprite>(true))
			{
				GameObject atlas = atlasManager.Load(sprite.TheAtlasType, true);
				if (atlas != null)
					sprite.atlas = atlas.GetComponent<UIAtlas>();
			}
		}
	}
}
