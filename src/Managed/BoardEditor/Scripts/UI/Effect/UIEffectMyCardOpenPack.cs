/*
 * Timed pack-opening effect parented to the argument transform at a fixed local offset and a
 * uniform scale of 5. The start time is taken from Time.time, and GetLength returns a length of 3.
 */
using UnityEngine;

public class UIEffectMyCardOpenPack : EffectTime
{
    private const float StretchScale = 5f;
    private Vector3 position = new Vector3(-0.01f, 10.15f, 0f);
    
    protected override void SetType()
    {
        type = Type.UIMyCardOpenPack;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        transform.parent = parentTransform;
        transform.localPosition = position;
        transform.localScale = Vector3.one * StretchScale;
        // Set after placement, so the timed length is counted from the end of OnCreate.
        lapse = Time.time;
    }

    protected override float GetLength()
    {
        return 3f;
    }
}
