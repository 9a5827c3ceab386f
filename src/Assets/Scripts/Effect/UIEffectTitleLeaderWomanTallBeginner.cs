/*
 * Reuses the man variant's placement, scale and render-queue handling with its own effect type and
 * a different fixed local position.
 */
using UnityEngine;

public class UIEffectTitleLeaderWomanTallBeginner : UIEffectTitleLeaderManTallBeginner
{

    public UIEffectTitleLeaderWomanTallBeginner()
        : base()
    {
    }

    protected override void SetType()
    {
        type = Type.UITitleLeaderWomanTallBeginner;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        // This must be assigned before base.OnCreate, which is where position is copied into
        // localPosition.
        this.position = new Vector3(409.5f, -288.6f, 500f);

        base.OnCreate();
    }
}
