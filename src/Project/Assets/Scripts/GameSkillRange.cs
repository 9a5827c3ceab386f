/*
 * Shows the skill range and skill explosion area for a chosen card as tiles on two child panels.
 * Init caches the Skill and SkillExplosion children, the RangeCreateTile component and several
 * managers, then sets three translated captions. ActiveRange is called afterwards for each card
 * type. It looks up the card's Ability, decides whether each panel is visible, and rebuilds the
 * visible panels' tiles through MarkRange. The Ability is kept in a field because MarkRange passes
 * it to the tile builder.
 */
using UnityEngine;
using Enums;
using System.Collections.Generic;

public class GameSkillRange : MonoBehaviour
{
    private enum PrefabName
    {
        RangeTile,
    }

    [SerializeField]
    protected GameObject[]  prefabs;

    private const string GameObjectNameRange          = "Range";
    private const string GameObjectNameSkill          = "Skill";
    private const string GameObjectNameSkillExplosion = "SkillExplosion";

    private Transform           skill                = null;
    private Transform           skillExplosion       = null;

    private RangeCreateTile     rangeCreateTile      = null;
    
    private Ability             ability              = null;

    private TrainingManager     trainingManager      = null;
    private UserManager         userManager          = null;
    private CardInfoManager     cardInfoManager      = null;
    private StageManager        stageManager         = null;
    
    /// <summary>
    /// Each failed lookup logs and stops Init, leaving the later fields null; ActiveRange checks
    /// those fields before use.
    /// </summary>
    public void Init()
    {
        skill = transform.FindChild(GameObjectNameSkill);
        if (skill == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        skillExplosion = transform.FindChild(GameObjectNameSkillExplosion);
        if (skillExplosion == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
        if (trainingManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            
            return;
        }

        rangeCreateTile = transform.GetComponent<RangeCreateTile>();
        if (rangeCreateTile == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);

            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            
            return;
        }

        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);

            return;
        }
        
        // The tile creator is initialised only after every dependency above was found.
        rangeCreateTile.OnInit();

        SetLabel("LabelSkill", skill.transform, TextType.BookWnd_InitUILabelSetter04);
        SetLabel("LabelRangeBack", skill.transform, TextType.BookWnd_InitUILabelSetter05);
        SetLabel("LabelSkillExplosionBack", skillExplosion.transform, TextType.BookWnd_InitUILabelSetter06);
    }

    private void SetLabel(string childName, Transform transform, TextType type)
    {
        UILabel theLabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(childName, transform);
        if (theLabel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        theLabel.text = MonoSingleton<TextManager>.Instance.GetValue(type);
    }

    public void ActiveRange(Identifier.Type theType)
    {
        if (cardInfoManager == null
         || stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        // A card type with no Ability hides both panels without logging.
        Ability theAbility = cardInfoManager.GetAbility(theType);
        if (theAbility == null)
        {
            skill.gameObject.SetActive(false);
            skillExplosion.gameObject.SetActive(false);

            return;
        }

        if (trainingManager == null
         || skill == null
         || skillExplosion == null
         || userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }
        
        // In training games both panels stay hidden until the training level reaches 4: at level 3
        // nothing is shown, at level 4 tiles appear.
        if (stageManager.TheGameType == StageManager.GameType.TypeTraining && trainingManager.Level < 4)
        {
            skill.gameObject.SetActive(false);
            skillExplosion.gameObject.SetActive(false);

            return;
        }

        // Stored before MarkRange, because the tile builders receive this field.
        ability = theAbility;

        // A null coordinate list hides the matching panel; a non-null list shows the panel and
        // rebuilds its tiles.
        IList<Coordinate> coordinates = ability.GetSkillCoordinates();
        if (coordinates != null)
        {
            skill.gameObject.SetActive(true);
            MarkRange(skill, GameObjectNameSkill, coordinates);
        }
        else
        {
            skill.gameObject.SetActive(false);
        }

        coordinates = ability.GetSkillExplosionCoordinates();
        if (coordinates != null)
        {
            skillExplosion.gameObject.SetActive(true);
            MarkRange(skillExplosion, GameObjectNameSkillExplosion, coordinates);
        }
        else
        {
            skillExplosion.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the old tiles under the panel's Range child, then builds new ones. The child name
    /// picks the builder: green range tiles for Skill, explosion tiles for SkillExplosion. Any
    /// other name only logs.
    /// </summary>
    private void MarkRange(Transform theTransform, string childName, IList<Coordinate> coordinates)
    {
        // If the Range child is missing, DestroyChilds only logs and tile creation still goes
        // ahead.
        DestroyChilds(theTransform);

        GameObject prefab = GetPrefab((int)PrefabName.RangeTile);
        if (prefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        if (childName == GameObjectNameSkill)
        {
            rangeCreateTile.CreateTiles(theTransform, coordinates, ability, prefab, "BookRangeGreen");
        }
        else if (childName == GameObjectNameSkillExplosion)
        {
            rangeCreateTile.CreateExplosionTile(theTransform, coordinates, ability, prefab);
        }
        else
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
        }
    }

    private GameObject GetPrefab(int index)
    {
        // Only the upper bound is checked; callers pass PrefabName values, which are non-negative.
        if (index >= prefabs.Length)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return null;
        }

        return prefabs[index];
    }

    /// <summary>
    /// Removes every child of the Range object under the given panel. A null panel returns quietly,
    /// and a missing Range child logs.
    /// </summary>
    private void DestroyChilds(Transform theTransform)
    {
        if (theTransform == null)
        {
            return;
        }

        Transform theChild = theTransform.FindChild(GameObjectNameRange);
        if (theChild == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            
            return;
        }

        NGUITools.DestroyChildren(theChild);
    }
}
