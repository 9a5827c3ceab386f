/*
 * Shows one representative unit model on the left or right side through UIUnitMaker. Init finds
 * UIUnitMaker, SetSelectType fixes the side and spawn position, and ViewUnit has UIUnitMaker build
 * the unit for a type, then switches the new model's animator from the base layer to the effect
 * layer.
 */
using UnityEngine;

public class RepresentUnit
{
    private UIUnitMaker uiUnitMaker;
    private RepresentaiveWnd.SelectType selectType = RepresentaiveWnd.SelectType.SelectLeft;

    private Identifier.Type type;
    private Identifier.Type realType;

    /// <summary>
    /// Left-side spawn point; SetSelectType may swap its x and z and then adds offset.
    /// </summary>
    private Vector3 position = new Vector3(1.5f, 0f, 2.5f);
    private Vector3 offset = new Vector3(-0.5f, 0, +0.2f);
    private Vector3 angle = new Vector3(0f, -90f, 0f);

    private GameObject unit;

    public Identifier.Type TheType
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }

    public Identifier.Type RealType
    {
        get
        {
            return realType;
        }
        set
        {
            realType = value;
        }
    }

    public RepresentaiveWnd.SelectType SelectType
    {
        get
        {
            return selectType;
        }
    }

    public void Init()
    {
        uiUnitMaker = MonoSingleton<UtilManager>.Instance.FindComponent<UIUnitMaker>("UIUnitMaker");
        if (uiUnitMaker == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }        

    }

    /// <summary>
    /// Each call moves position again: the offset is added again, and a right-side call swaps x and
    /// z of the already moved point. Left gives (1.5, 0, 2.5) + (-0.5, 0, 0.2) = (1.0, 0, 2.7);
    /// right gives (2.5, 0, 1.5) + offset = (2.0, 0, 1.7).
    /// </summary>
    public void SetSelectType(RepresentaiveWnd.SelectType type)
    {
        selectType = type;
        if (selectType == RepresentaiveWnd.SelectType.SelectRight)
        {
            position = new Vector3(position.z, 0, position.x);
        }
        position += offset;
    }

    public void ViewUnit(Identifier.Type theType)
    {
        if (uiUnitMaker == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // None only records the type; the unit already shown is left as it is.
        if (theType == Identifier.Type.None)
        {
            type = theType;
            return;
        }
        
        // Returns the previous model's animator to its base layer before the new unit replaces it.
        SetAnimatorLayer(true);

        type = theType;

        // selectType is cast to UIUnitMaker.UnitDirection, so the two enums' values must line up.
        uiUnitMaker.DoRepresentaiveUnit((UIUnitMaker.UnitDirection)selectType, type, position, angle, 9.5f); 
        unit = uiUnitMaker.GetUnit((UIUnitMaker.UnitDirection)selectType);

        SetAnimatorLayer(false);
    }

    /// <summary>
    /// Does nothing without a unit, an Animator in its children, or at least three layers;
    /// otherwise gives full weight to either the base or the effect layer and zero to the other.
    /// </summary>
    public void SetAnimatorLayer(bool BaseLayer)
    {
        if (unit == null)
        {
            return;
        }

        Animator animator = unit.GetComponentInChildren<Animator>();
        if (animator == null)
        {
            return;
        }

        if (animator.layerCount >= 3)
        {
            if (BaseLayer == true)
            {
                animator.SetLayerWeight((int)BaseUnit.AnimatorLayer.BaseLayer, 1);
                animator.SetLayerWeight((int)BaseUnit.AnimatorLayer.EffectLayer, 0);
            }
            else
            {
                animator.SetLayerWeight((int)BaseUnit.AnimatorLayer.BaseLayer, 0);
                animator.SetLayerWeight((int)BaseUnit.AnimatorLayer.EffectLayer, 1);
            }
        }
    }
}
