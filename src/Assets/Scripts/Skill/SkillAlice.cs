/*
 * Alice skill: on Fire it plays an effect, waits until the unit's animation passes 0.55 of its
 * normalized time, grows the unit to 1.5 times scale while shrinking its Mark children, then adds
 * BuffAlice and ends. OnUpdate moves through SubState once per physics step while the base state
 * is Firing. ReduceScale is called from outside to set Firing again and lerp the unit and marks
 * back to scale 1, after which the skill ends. While scaling, the unit's x scale is written to the
 * material's _Scale float.
 */
using UnityEngine;

public class SkillAlice : Skill
{
    /// <summary>
    /// Lerp rate per second: with a step of 0.02 seconds the factor is 0.14, closing 14 percent of
    /// the remaining gap each step.
    /// </summary>
    private const float Speed = 7;
    private const float MaxScale = 1.5f;
    private const float EffectTime = 0.55f;
    private const string ShaderFloatNameScale = "_Scale";
    
    /// <summary>
    /// ProcessAnimation leads to ProcessIncreaseScale, then ActionBuff, then None;
    /// ProcessReduceScale is entered only through ReduceScale.
    /// </summary>
    private enum SubState
    {
        None = 0,
        ProcessAnimation,
        ProcessIncreaseScale,
        ActionBuff,
        ProcessReduceScale,
    }

    private SkillAlice.SubState subState;
    private AnimatorUnit animatorUnit;
    private Material material;
    private EffectManager effectManager;

    public SkillAlice()
        : base()
    {
    }

    protected override void SetType()
    {
        this.type = Skill.Type.Alice;
    }

    /// <summary>
    /// Each failed lookup logs its code and returns, leaving the later fields null.
    /// </summary>
    protected override void OnInit()
    {
        animatorUnit = this.GetComponent<AnimatorUnit>();
        if (animatorUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        SkinnedMeshRenderer component = this.GetComponentInChildren<SkinnedMeshRenderer>();
        if (component == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        this.material = component.material;
        if (material == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillAlice_GetNameTexType;
    }

    /// <summary>
    /// Alice reads no arguments.
    /// </summary>
    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
        if (this.effectManager == null)
        {
            return;
        }

        Transform weapon = this.transform.FindChild("Object/Effect");
        if (weapon == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        this.effectManager.Create(Effect.Type.AliceSkill, weapon, null, true, true);
        // The sub-state advances only when the effect child and effectManager are found.
        subState = SubState.ProcessAnimation;
    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessAnimation)
        {
            OnProcessAnimation();
        }
        else if (subState == SubState.ProcessIncreaseScale)
        {
            OnProcessIncreaseScale();
        }
        else if (subState == SubState.ActionBuff)
        {
            OnActionBuff();
        }
        else if (subState == SubState.ProcessReduceScale)
        {
            OnProcessReduceScale();
        }
    }

    private void OnProcessAnimation()
    {
        if (this.animatorUnit.GetCurrentNormalizedTime() < EffectTime)
        {
            return;
        }

        this.subState = SubState.ProcessIncreaseScale;
    }

    private void OnProcessIncreaseScale()
    {
        SetShaderScale();
        // The unit goes to 1.5 and each Mark child to 2/3; since 1.5 × 2/3 = 1, the marks keep
        // their net size relative to the unit's parent as long as the Object child's own scale is
        // unchanged.
        if (!ChangeScale(MaxScale, 2.0f / 3.0f))
        {
            return;
        }

        this.subState = SubState.ActionBuff;
    }

    private void SetShaderScale()
    {
        if (material == null)
        {
            return;
        }
        material.SetFloat(ShaderFloatNameScale, transform.localScale.x);
    }

    /// <summary>
    /// Returns true only when the unit and every Mark child have reached their targets; the unit is
    /// moved first either way, and a missing Object child logs and returns false so the caller
    /// retries next step.
    /// </summary>
    private bool ChangeScale(float scaleRateUnit, float scaleRateETC)
    {
        bool isEndScaleUnit = SetScale(this.transform, Vector3.one * scaleRateUnit);
        Transform child = transform.FindChild("Object");
        if (child == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        bool isEndETC = true;
        // Only children whose name contains Mark are rescaled; the rest simply follow the unit's
        // scale.
        foreach (Transform t in child)
        {
            if (!t.name.Contains("Mark"))
            {
                continue;
            }

            if (!SetScale(t, Vector3.one * scaleRateETC))
            {
                isEndETC = false;
            }
        }

        if (!isEndScaleUnit || !isEndETC)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Moves one lerp step toward the target and snaps to it once UtilManager.IsEqual reports a
    /// match, returning true only on that snap.
    /// </summary>
    private bool SetScale(Transform theTransform, Vector3 scale)
    {
        Vector3 lerpScale = Vector3.Lerp(theTransform.localScale, scale, Time.deltaTime * Speed);
        if (!MonoSingleton<UtilManager>.Instance.IsEqual(lerpScale, scale))
        {
            theTransform.localScale = lerpScale;
            return false;
        }

        theTransform.localScale = scale;
        return true;
    }

    private void OnActionBuff()
    {
        // With a missing manager or identifier the sub-state stays ActionBuff, so this is retried
        // every physics step.
        if (this.buffManager == null || identifier == null)
        {
            return;
        }

        // 버프를 추가한다.
        this.buffManager.Add<BuffAlice>(identifier, this.gameObject, true);
        subState = SubState.None;
        this.state = State.End;
    }

    private void OnProcessReduceScale()
    {
        SetShaderScale();
        if (!ChangeScale(1, 1))
        {
            return;
        }

        this.subState = SubState.None;
        this.state = State.End;
    }

    /// <summary>
    /// Sets Firing again so FixedUpdate resumes OnUpdate for the shrink back to scale 1.
    /// </summary>
    public void ReduceScale()
    {
        this.subState = SubState.ProcessReduceScale;
        this.state = State.Firing;
    }
}
