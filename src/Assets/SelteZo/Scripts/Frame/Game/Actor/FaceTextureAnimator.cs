/*
 * Swaps the face material's texture offset to show expressions and runs a timed blink loop between
 * them. Init finds the Animator and the material on the child "Part", then adds an event at time 0
 * to each animation clip whose name contains an expression name, so starting that clip calls
 * PlayEvent with the expression's int value. A non-Idle expression sets its offset and stops the
 * blink by setting subState to None. Idle restarts the blink only if it is stopped. Update then
 * steps through open, half, little, closed, half and open frames, 0.05 s apart, and holds open for
 * 3 s before the next blink.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaceTextureAnimator : Basic
{
    /// <summary>
    /// Members travel through animation events as their int value and are cast back in PlayEvent.
    /// Their names are also matched against clip names in Find.
    /// </summary>
    private enum OffsetState
    {
          Idle
        , Tired
        , Win
        , Lose
        , Damaged
        , Dead
        , Open
        , OpenHalf
        , OpenLittle
        , Close
    }

    /// <summary>
    /// Steps of the blink cycle run by Update; None stops the cycle so a set expression stays on
    /// screen.
    /// </summary>
    private enum SubState
    {
        None,
        ProcessOpen,
        ProcessOpenHalf,
        ProcessOpenLittle,
        ProcessClose,
        ProcessReOpenHalf,
        ProcessReOpen,
        ProcessOpenStay
    }

    /// <summary>
    /// Seconds between successive blink frames.
    /// </summary>
    private const float LengthAnimation = 0.05f;
    /// <summary>
    /// Seconds the eyes stay open between blinks.
    /// </summary>
    private const float LengthOpenStay = 3.0f;

    private Animator animator           = null;
    private Material faceMaterial       = null;
    /// <summary>
    /// Starts at ProcessOpen so blinking begins as soon as Update runs.
    /// </summary>
    private SubState subState           = SubState.ProcessOpen;
    /// <summary>
    /// Time.time of the last frame change. Starting at 0 means the first frame shows once Time.time
    /// reaches 0.05.
    /// </summary>
    private float lapse                 = 0.0f;

    /// <summary>
    /// Texture offset for each expression. Idle has no entry, so setting it changes nothing.
    /// </summary>
    private Dictionary<OffsetState, Vector2> offsets = new Dictionary<OffsetState, Vector2>();
    
    // Init
    public override void Init()
    {
        animator = GetComponent<Animator>();
        if (animator == null)
        {
            // Each failed lookup logs and returns early, so no events are added and faceMaterial
            // may stay null, which makes SetTextureOffset do nothing.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Transform transformFaceMaterial = transform.FindChild("Part");
        if (transformFaceMaterial == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Renderer.material gives this renderer its own material instance, so offset changes
        // affect only this face.
        faceMaterial = transformFaceMaterial.GetComponent<Renderer>().material;
        if (faceMaterial == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // Events need the animator found above; the offset table does not depend on it.
        AddEvents();
        AddOffsets();
    }

    private void AddEvents()
    {
        // The Idle event is what lets blinking resume after another expression.
        AddEvent(Find(OffsetState.Idle)    , OffsetState.Idle);
        AddEvent(Find(OffsetState.Tired)   , OffsetState.Tired);
        AddEvent(Find(OffsetState.Win)     , OffsetState.Win);
        AddEvent(Find(OffsetState.Lose)    , OffsetState.Lose);
        AddEvent(Find(OffsetState.Damaged) , OffsetState.Damaged);
        AddEvent(Find(OffsetState.Dead)    , OffsetState.Dead);
    }

    private void AddOffsets()
    {
        offsets.Clear();
        // Damaged, Dead, Tired and Lose share one offset, so they look the same on screen.
        offsets.Add(OffsetState.Damaged     , new Vector2(0.66f, 0.34f));
        offsets.Add(OffsetState.Dead        , new Vector2(0.66f, 0.34f));
        offsets.Add(OffsetState.Tired       , new Vector2(0.66f, 0.34f));
        offsets.Add(OffsetState.Lose        , new Vector2(0.66f, 0.34f));
        offsets.Add(OffsetState.Win         , new Vector2(0.33f, 0.34f));
        offsets.Add(OffsetState.Open        , new Vector2(0.00f, 0.67f));
        offsets.Add(OffsetState.OpenHalf    , new Vector2(0.33f, 0.67f));
        offsets.Add(OffsetState.OpenLittle  , new Vector2(0.66f, 0.67f));
        offsets.Add(OffsetState.Close       , new Vector2(0.00f, 0.34f));
    }

    /// <summary>
    /// Returns the first clip whose name contains the enum name. For example, a clip named "Win" is
    /// matched by Win.
    /// </summary>
    private AnimationClip Find(OffsetState state)
    {
        if ((animator == null) || (animator.runtimeAnimatorController == null))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return null;
        }

        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
        if (clips == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return null;
        }

        foreach(AnimationClip clip in clips)
        {
            // A null or unnamed clip ends the search with null, even if a later clip would match.
            if ( (clip == null) || (string.IsNullOrEmpty(clip.name)) ) return null;
            if ( true == clip.name.Contains(state.ToString())) return clip;
        }
        return null;
    }

    /// <summary>
    /// The event sits at time 0, so it fires as soon as the clip starts. Each call appends another
    /// event, so running Init again adds a second event to the same clip.
    /// </summary>
    private void AddEvent(AnimationClip clip, OffsetState state)
    {
        if (clip == null) return;

        AnimationEvent animationEvent = new AnimationEvent();
        animationEvent.time = 0.0f;
        animationEvent.intParameter = (int)state;
        // Must match the PlayEvent method name exactly, since the event finds its receiver by this
        // string.
        animationEvent.functionName = "PlayEvent";
        clip.AddEvent(animationEvent);
    }
    
    /// <summary>
    /// Idle restarts the blink only when it is stopped, so a blink already in progress is not
    /// reset. Any other value shows that expression and freezes the blink.
    /// </summary>
    public void PlayEvent(int intParameter)
    {
        OffsetState offsetState = (OffsetState)intParameter;
        if (offsetState == OffsetState.Idle)
        {
            if (subState == SubState.None)
            {
                subState = SubState.ProcessOpen;
            }
            return;
        }
        
        SetTextureOffset(offsetState);
        subState = SubState.None;
    }

    /// <summary>
    /// States without an offset entry, and a missing material, are ignored without logging.
    /// </summary>
    private void SetTextureOffset(OffsetState state)
    {
        if (offsets.ContainsKey(state) == false) return;
        if (faceMaterial == null) return;
        faceMaterial.SetTextureOffset("_MainTex", offsets[state]);
    }

    private void Update()
    {
        if (subState == SubState.None) return;
        
        if (subState == SubState.ProcessOpen)
        {
            OnProcessOpen();
        }
        else if (subState == SubState.ProcessOpenHalf)
        {
            OnProcessOpenHalf();
        }
        else if (subState == SubState.ProcessOpenLittle)
        {
            OnProcessOpenLittle();
        }
        else if (subState == SubState.ProcessClose)
        {
            OnProcessClose();
        }
        else if (subState == SubState.ProcessReOpenHalf)
        {
            OnProcessReOpenHalf();
        }
        else if (subState == SubState.ProcessReOpen)
        {
            OnProcessReOpen();
        }
        else if (subState == SubState.ProcessOpenStay)
        {
            OnProcessOpenStay();
        }
    }

    private void OnProcessOpen()
    {
		// Each step waits LengthAnimation since the last change. For example, with lapse 1.00, the
		// call at 1.04 returns and the call at 1.05 shows Open. The six frames take about 0.3 s.
		if ((Time.time - lapse) < LengthAnimation) return;
		lapse = Time.time;
        SetTextureOffset(OffsetState.Open);
        subState = SubState.ProcessOpenHalf;
    }

    private void OnProcessOpenHalf()
    {
		if ((Time.time - lapse) < LengthAnimation) return;
		lapse = Time.time; 
        SetTextureOffset(OffsetState.OpenHalf);
        subState = SubState.ProcessOpenLittle;
    }

    private void OnProcessOpenLittle()
    {
        if ((Time.time - lapse) < LengthAnimation) return;
		lapse = Time.time; 
        SetTextureOffset(OffsetState.OpenLittle);
        subState = SubState.ProcessClose;
    }

    private void OnProcessClose()
    {
		if ((Time.time - lapse) < LengthAnimation) return;
		lapse = Time.time; 
        SetTextureOffset(OffsetState.Close);
        subState = SubState.ProcessReOpenHalf;
    }

    private void OnProcessReOpenHalf()
    {
		if ((Time.time - lapse) < LengthAnimation) return;
		lapse = Time.time;
        SetTextureOffset(OffsetState.OpenHalf);
        subState = SubState.ProcessReOpen;
    }

    private void OnProcessReOpen()
    {
		if ((Time.time - lapse) < LengthAnimation) return;
		lapse = Time.time;
        SetTextureOffset(OffsetState.Open);
        subState = SubState.ProcessOpenStay;
    }

    private void OnProcessOpenStay()
    {
        // After 3 s open, the cycle goes back to ProcessOpen, which redraws Open after another
        // 0.05 s.
        if ((Time.time - lapse) < LengthOpenStay) return;
		lapse = Time.time; 
        subState = SubState.ProcessOpen;
    }
}
