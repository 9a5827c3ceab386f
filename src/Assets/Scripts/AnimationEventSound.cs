/*
 * Adds sound-playing animation events to this object's animator clips, then plays the matching
 * sound whenever an event fires. Init finds the Animator on this object and the Ability on a
 * parent. SetSound asks the Ability for nine attack sounds and one skill sound, each with a
 * normalized time. AddEvent attaches each of these to the clip that Find picks. At runtime the
 * event calls Play and passes the sound type as an int.
 */
using UnityEngine;

// 애니메이션 이벤트 사운드 설정자.
public class AnimationEventSound : Basic
{
    // 상태.
    public enum State
    {
        /// <summary>
        /// Find matches this enum's name as a substring of clip names, so attack clips must contain
        /// "Attack" in their name.
        /// </summary>
        Attack, // 공격.
        Skill,  // 스킬.
    };

    private Animator animator;  // 애니메이터.
    private Ability ability;    // 능력치.

    // 초기화.
    public override void Init()
    {
        // 애니메이터.
        animator = GetComponent<Animator>();
        if (animator == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 능력치.
        ability = GetComponentInParent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 사운드 설정.
        SetSound();
    }

    // 사운드를 설정합니다.
    private void SetSound()
    {
        if (ability == null)
            MonoSingleton<CLog>.Instance.ErrorLog();

        // Indexes 0 through 8 all go to the same Attack clip. AddEvent drops entries whose sound
        // is None, so fewer than nine events may be added.
        for (int i = 0; i < 9; i++)
            AddEvent(Find(State.Attack), ability.GetSoundAttackFire(i), ability.GetAttackNormalizedTime(i));

        AddEvent(Find(State.Skill), ability.GetSoundSkillFire(), ability.GetSkillFireNormalizedTime());
    }

    // 찾기.
    private AnimationClip Find(State state)
    {
        // 애니메이터 확인.
        if (animator == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return null;
        }

        // 클립들을 얻는다.
        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
        if (clips == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return null;
        }

        foreach (AnimationClip element in clips)
        {
            // The first clip in the controller's list whose name contains the state name is
            // returned, even if later clips also match.
            if (element.name.Contains(state.ToString()))
                return element;
        }

        return null;
    }

    // 이벤트를 추가한다.
    private void AddEvent(AnimationClip clip, Sound.Type soundType, float normalizeTime)
    {
        // null 체크.
        if (clip == null)
            return;

        // 유효하지 않은 타입은 스킵.
        if (soundType == Sound.Type.None)
            return;

        // 이미 같은 이벤트가 있으면 스킵.
        foreach (AnimationEvent element in clip.events)
        {
            // An event with the same method, sound type and time (within float tolerance) is
            // skipped, so running Init again on a shared clip asset does not stack duplicate
            // sounds.
            if (element.functionName == GameDefine.ClassMethod.Play && element.intParameter == (int)soundType && Mathf.Approximately(element.time, normalizeTime * clip.length))
                return;
        }

        // 이벤트 생성.
        AnimationEvent theEvent = new AnimationEvent();
        // Converts the 0 to 1 normalized time to seconds. For example, 0.5 on a 1.2-second clip
        // places the event at 0.6 s.
        theEvent.time = normalizeTime * clip.length;
        theEvent.intParameter = (int)soundType;
        // When the event fires, the method named by this constant is called on the animated
        // object's components with intParameter as its argument.
        theEvent.functionName = GameDefine.ClassMethod.Play;

        clip.AddEvent(theEvent);
    }

    // 재생한다. : 이벤트에서 호출됩니다.
    public void Play(int intParameter)
    {
        // 사운드 타입.
        Sound.Type soundType = (Sound.Type)intParameter;

        // 사운드 재생.
        SoundManager.Instance.Play(soundType, 0);
    }
}
