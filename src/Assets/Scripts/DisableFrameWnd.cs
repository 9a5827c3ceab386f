/*
 * Controls a frame window that can lock the player's operations. On show it picks whether the
 * turn-complete button appears from the game type, shows mana, rewinds the slide tween and idles
 * the lock animation. OperatingDisable toggles the lock: the lock animation, the turn-complete
 * button state and the mana colouring all follow the same flag. MoveUI slides the frame using the
 * same position tween that OnShow rewinds.
 */
using UnityEngine;

public class DisableFrameWnd : Wnd
{
    private const string GameObjectNameLock = "LockTransform/SpriteLock";
    private const float Duration = 0.5f;
    private const float DestroyTime = 0.4f;

    private bool disable;
    private TweenPosition tweenPosition;
    private TurnCompleteWnd turnCompleteWnd;
    private ManaWnd manaWnd;
    private AnimatorSkillLock animatorSkillLock;
    private UserManager userManager;
    private StageManager stageManager;

    public override void SetType() { wndType = WndType.DisableFrame; }

    protected override void OnInit()
    {
        tweenPosition = GetComponent<TweenPosition>();
        if (tweenPosition == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
        turnCompleteWnd = FindChild(WndType.TurnComplete) as TurnCompleteWnd;
        if (turnCompleteWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
        manaWnd = FindChild(WndType.Mana) as ManaWnd;
        if (manaWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }
        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }

        animatorSkillLock = MonoSingleton<UtilManager>.Instance.GetChild<AnimatorSkillLock>(GameObjectNameLock, transform);
    }

    protected override void OnShow()
    {
        // Returns before any change if a needed reference from OnInit is missing.
        if (turnCompleteWnd == null ||
            manaWnd == null ||
            animatorSkillLock == null ||
            userManager == null) {
            return;
        }
        // Challenge games hide the turn-complete button; every other game type shows it.
        if (stageManager.TheGameType == StageManager.GameType.TypeChallenge) {
            turnCompleteWnd.Hide();
        } else {
            turnCompleteWnd.Show();
        }
        manaWnd.Show();
        ResetPosition();
        animatorSkillLock.PlayAnimation(AnimatorSkillLock.State.Idle);
    }

    /// <summary>
    /// Puts the tween at its start value and disables it, so the frame stays in place until MoveUI
    /// plays it.
    /// </summary>
    private void ResetPosition()
    {
        if (tweenPosition == null) {
            return;
        }
        tweenPosition.value = tweenPosition.from;
        tweenPosition.PlayForward();
        tweenPosition.ResetToBeginning();
        tweenPosition.enabled = false;
    }

    /// <summary>
    /// Locking plays the skill-lock sound and the create animation. Unlocking triggers the destroy
    /// animation and refreshes mana.
    /// </summary>
    public void OperatingDisable(bool theDisable)
    {
        if (turnCompleteWnd == null || manaWnd == null || animatorSkillLock == null) {
            return;
        }

        disable = theDisable;
        if (disable) {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameSkillLock, 0);
            animatorSkillLock.PlayAnimation(AnimatorSkillLock.State.Create);
        } else {
            animatorSkillLock.SetAnimation(AnimatorSkillLock.Parameter.Destroy);
            UpdateMana();
        }

        // The same flag goes to the turn-complete button and the mana colour, so both follow the
        // lock state.
        turnCompleteWnd.OperatingButton(disable);
        manaWnd.SetColorMana(disable);
    }

    public void UpdateMana()
    {
        if (manaWnd == null) {
            return;
        }
        manaWnd.UpdateMana();
    }

    public void MoveUI()
    {
        if (tweenPosition == null) {
            return;
        }
        tweenPosition.PlayForward();
    }
}
