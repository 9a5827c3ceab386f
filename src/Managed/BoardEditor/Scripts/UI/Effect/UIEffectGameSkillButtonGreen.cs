/*
 * Parents a skill-button effect to the argument transform and raises it 40 units along the
 * parent's local y axis, with no per-frame work of its own.
 */
using UnityEngine;

public class UIEffectGameSkillButtonGreen : Effect
{
    private const float PositionY = 40f;

    private Transform parentTransform;

    protected override void SetType()
    {
        type = Type.UIGameSkillButtonGreen;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {        
        transform.parent = parentTransform;
        transform.localPosition = Vector3.up * PositionY;
    }
}
