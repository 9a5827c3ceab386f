/*
 * Builds and caches one card object per card type, keyed by type. Load places a prefab copy under
 * this object and attaches Identifier and Ability components whose class names are built from the
 * type name. It initializes both and registers them, with a starting quantity, in three
 * dictionaries. The getters answer from those dictionaries, returning null or 0 for types not
 * loaded. Clear empties the caches and destroys the children so types can be loaded again. The
 * component also hands out two list prefabs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardInfoManager : MonoBehaviour {
	
	[SerializeField]
	private GameObject prefab;
	// 카드 목록(CardListWnd)의 카드 아이템과 빈 칸 프리팹
	[SerializeField]
	private GameObject specificCardItem;
	[SerializeField]
	private GameObject blank;

    /// <summary>
    /// These three dictionaries are filled together at the end of Load, so a type found in one is
    /// found in all three.
    /// </summary>
    private Dictionary<Identifier.Type, Identifier> identifiers = new Dictionary<Identifier.Type, Identifier>();
    private Dictionary<Identifier.Type, Ability> abilitys = new Dictionary<Identifier.Type, Ability>();
    private Dictionary<Identifier.Type, int> quantitys = new Dictionary<Identifier.Type, int>();

	/// <summary>
	/// Repeated calls for the same type return at once; without this check the Dictionary.Add calls
	/// below would throw on the duplicate key.
	/// </summary>
	public void Load(Identifier.Type type) {

		if (identifiers.ContainsKey(type)) {
			return;
		}

        if (!IsRight(type))
        {
            return;
        }

		GameObject go = NGUITools.AddChild(this.gameObject, prefab);

		if (go == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// The component class is looked up by name, e.g. a type named X resolves to "IdentifierX"
		// and "AbilityX", so a matching subclass must exist for each accepted type.
		go.AddComponent(System.Type.GetType("Identifier" + type.ToString()));
        go.AddComponent(System.Type.GetType("Ability" + type.ToString()));

        Identifier identifier = go.GetComponent<Identifier>();

		if (identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		identifier.InitPrefab();

        Ability ability = go.GetComponent<Ability>();

        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        ability.Init();
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(go.transform);
		// The keys come from identifier.TheType, not the type argument, while the early duplicate
		// check uses the argument.
		identifiers.Add(identifier.TheType, identifier);
        abilitys.Add(identifier.TheType, ability);
        // Every loaded card starts with a quantity of 2; nothing in this class changes it
        // afterwards.
        quantitys.Add(identifier.TheType, 2);
    }

    /// <summary>
    /// Accepts 1 to 142 and 30001 to 30014: 0 and 143 give false, 142 and 30014 give true, 30015
    /// gives false.
    /// </summary>
    private bool IsRight(Identifier.Type theType)
    {
        if ((int)theType > 0 && (int)theType < 143)
        {
            return true;
        }
        else if ((int)theType >= 30001 && (int)theType < 30015)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unity's Destroy is deferred, so the children stay in the hierarchy until the frame ends even
    /// though the caches are already empty.
    /// </summary>
    public void Clear()
    {
        identifiers.Clear();
        abilitys.Clear();
        quantitys.Clear();
        foreach (Transform trans in this.transform)
        {
            Destroy(trans.gameObject);
        }
    }

    public Identifier GetIdentifier(Identifier.Type type)
    {
        if (!identifiers.ContainsKey(type))
        {
            return null;
        }
        else
        {
            return identifiers[type];
        }
    }

    public Ability GetAbility(Identifier.Type type)
    {
        if (!abilitys.ContainsKey(type))
        {
            return null;
        }
        else
        {
            return abilitys[type];
        }
    }

    public int GetQuantity(Identifier.Type type)
    {
        if (!quantitys.ContainsKey(type))
        {
            return 0;
        }
        else
        {
            return quantitys[type];
        }
    }

    public GameObject GetSpecificCardItem()
    {
        return specificCardItem;
    }

    public GameObject GetBlank()
    {
        return blank;
    }

    /// <summary>
    /// A struct enumerator over the identifier cache; calling Load or Clear while enumerating
    /// invalidates it.
    /// </summary>
    public Dictionary<Identifier.Type, Identifier>.Enumerator GetEnumerator() 
    {
        return identifiers.GetEnumerator();
    }
}
