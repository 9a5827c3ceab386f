/*
 * Timed card-reveal effect. OnCreate initialises the child particle component with no panel,
 * centres the effect on the argument transform and records the start time in lapse, and GetLength
 * gives the base a length of 2.
 */
using UnityEngine;

public class UIEffectMyCardOpenCard : EffectTime
{
    protected override void SetType()
    {
        type = Type.UIMyCardOpenCard;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {

        UIParticleRenderQueueChange particle =
            GetComponentInChildren<UIParticleRenderQueueChange>();
        if (particle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        particle.OnInit(null);
        // Assigning transform.parent preserves the world transform, so this gives roughly a world
        // scale of one rather than a local scale of one.
        transform.localScale = Vector3.one;
        transform.parent = parentTransform;
        transform.localPosition = Vector3.zero;
        lapse = Time.time;
    }

    protected override float GetLength()
    {
        return 2f;
    }
}
