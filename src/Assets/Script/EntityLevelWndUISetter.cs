/*
 * Drives a match result panel. Init caches the user, effect and stage managers, the wing object,
 * the labels and the streak label's tweens. SetWinnerAndLoser then shows the victory or defeat
 * text, rewinds the streak tweens, and fills in or hides the streak count. PlayTweenLabelStreak
 * starts a chain of scale tweens: Big, then Small, then a streak effect plus the Normal tween.
 * Clear destroys that effect. Init must run first, because every later call reads the fields it
 * fills.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class EntityLevelWndUISetter
{
    private const string GameObjectNameWing = "ObjectWing"; // 勝利時翼エフェクト有効オブジェクト

    // Value
    public enum Label
    { // ラベルオブジェクト
        LabelVictory,  // 勝利時テキスト
        LabelDefeat,   // 敗北時テキスト
        LabelVictories, // 連勝数
    }

    public enum ScaleType
    {
        Big,
        Small,
        Normal,
    }
    /// <summary>
    /// The streak label must carry exactly this many TweenScale components, one for each ScaleType
    /// value.
    /// </summary>
    const int tweenScaleVictoriesNumber = 3;

    // Component
    private Effect effectStreak;
    private Transform panelTransform = null;       // 親Transform
    private GameObject objectWing = null;          // 翼パーティクル
    private TweenAlpha tweenAlphaVictories = null;  // 連勝数の数値用tweenAlpha

    // Other
    private StringBuilder stringBuilder = new StringBuilder();

    private UserManager userManager = null;
    private EffectManager effectManager = null;
	private StageManager stageManager = null;
    private LabelManager<Label> labelManager = new LabelManager<Label> ();
	private Dictionary<ScaleType, TweenScale> tweenScales = new Dictionary<ScaleType, TweenScale> ();
						
    /// <summary>
    /// Each failed lookup logs its own code and returns at once. Every field after the failing one
    /// then stays null, and the labels and tweens are never attached.
    /// </summary>
    public void Init(Transform theTransform)
    {
        panelTransform = theTransform;
        if (panelTransform == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        objectWing = theTransform.FindChild(GameObjectNameWing).gameObject;
        if (objectWing == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager> ("StageManager");
		if (stageManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (5);
			return;
		}


        labelManager.Attach(theTransform);
        AddTweenVictories();
    }

	/// <summary>
	/// The dictionary is cleared first so that a repeated Init does not throw on duplicate keys in
	/// Add. Components are mapped by the order GetComponents returns them: index 0 is Big, 1 is
	/// Small and 2 is Normal. The Big and Small finish callbacks then chain the tweens together.
	/// </summary>
	void AddTweenVictories()
	{
		tweenScales.Clear ();

		if (panelTransform == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (1);
			return;
		}

		UILabel labelTransform = labelManager.GetUILabel (Label.LabelVictories);
		if (labelTransform == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (2);
			return;
		}

		TweenScale[] tweenScaleScripts = labelTransform.gameObject.GetComponents<TweenScale> ();
		if (tweenScaleScripts.Length != tweenScaleVictoriesNumber) {
			MonoSingleton<CLog>.Instance.ErrorLog (3);
			return;
		}

		TweenAlpha tweenAlphaScript = labelTransform.gameObject.GetComponent<TweenAlpha> ();
		if (tweenAlphaScript == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (4);
			return;
		}

        tweenAlphaVictories = tweenAlphaScript;
		for (int i = 0; i < tweenScaleVictoriesNumber; i++) {
			tweenScales.Add ((ScaleType)i, tweenScaleScripts [i]);
		}
		if (!tweenScales.ContainsKey(ScaleType.Big) || !tweenScales.ContainsKey(ScaleType.Small))
		{
			MonoSingleton<CLog>.Instance.ErrorLog (5);
			return;
		}
		tweenScales [ScaleType.Big].SetOnFinished (tweenScales [ScaleType.Small].PlayForward);
		tweenScales [ScaleType.Small].SetOnFinished (SetVictoriesEffect);
	}

	/// <summary>
	/// This is the last step of the tween chain. It parents the win-streak effect under the Big
	/// tween's transform, which is the streak label's own object. It keeps the effect in
	/// effectStreak so that Clear can destroy it.
	/// </summary>
	void SetVictoriesEffect()
	{
		if (effectManager == null || !tweenScales.ContainsKey(ScaleType.Normal)) {
			return;
		}

        // エフェクト設定
        effectStreak = effectManager.Create(Effect.Type.UIGameResultWinStreak, tweenScales[ScaleType.Big].transform, null, true, true);
        // アニメーション再生
        tweenScales[ScaleType.Normal].PlayForward();
    }

    // 引数に基づいてWinnerとLoserを設定
    public void SetWinnerAndLoser(int defeatAccount, int streak)
    {

        // 敗者が自分か判定
        if (defeatAccount == userManager.MyAccount)
        {
            // 負けの場合
            Defeat();
        }
        else
        {
            // 勝ちの場合
            Victory();
        }

        // The tweens are rewound for both outcomes. Whether the streak label shows is then decided
        // separately.
        SetVictoresEvent();
        SetLabelStreak(defeatAccount, streak);
    }

    // 負け時の演出設定
    private void Defeat()
    {
        // Any missing dependency leaves the previous round's wing and label state unchanged.
        if (panelTransform == null || effectManager == null || objectWing == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 翼のエフェクト無効化
        objectWing.SetActive(false);

        // ラベルテキスト設定
        labelManager.SetActive(Label.LabelDefeat, true);
        labelManager.SetActive(Label.LabelVictory, false);
        labelManager.SetLabel(Label.LabelDefeat, MonoSingleton<TextManager>.Instance.GetValue(TextType.ResultWnd_ShowResult01));
    }

    // 勝ち時の演出設定
    private void Victory()
    {
        if (labelManager == null || effectManager == null || objectWing == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The streak label is only checked for presence here. If it is missing, the wing and
        // victory text are not switched on.
        UILabel labelTransformObject = labelManager.GetUILabel(Label.LabelVictories);
        if (labelTransformObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 翼のエフェクト有効化
        objectWing.SetActive(true);

        // ラベルテキスト設定
        labelManager.SetActive(Label.LabelDefeat, false);
        labelManager.SetActive(Label.LabelVictory, true);
        labelManager.SetLabel(Label.LabelVictory, MonoSingleton<TextManager>.Instance.GetValue(TextType.ResultWnd_ShowResult02));
    }

    // 連勝時の表示関連を初期化
    private void SetVictoresEvent()
    {
        if (tweenAlphaVictories == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Both the alpha tween and every scale tween are rewound, so each new result replays from
        // the start. Enabling the alpha tween lets it run now, while the scale chain waits for
        // PlayTweenLabelStreak.
        tweenAlphaVictories.ResetToBeginning();
        tweenAlphaVictories.enabled = true;
        foreach (var scaleScript in tweenScales)
        {
            scaleScript.Value.ResetToBeginning();
        }
    }

    /// <summary>
    /// Only the Big tween is started here. Small, the effect and Normal follow through the
    /// OnFinished callbacks wired in AddTweenVictories.
    /// </summary>
    public void PlayTweenLabelStreak()
    {
        if(tweenScales.ContainsKey(ScaleType.Big))
        {
            tweenScales[ScaleType.Big].PlayForward();
        }
        else
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    // 連勝表示の設定
	private void SetLabelStreak(int defeatAccount, int streak) {
		
		if (userManager == null || stageManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog ();
			return;
		}

        // The shared builder is emptied so that text from an earlier result does not carry over.
        stringBuilder.Length = 0;
        // 条件達成で勝利時音楽を流してテキスト表示
        if (streak > 0 && defeatAccount != userManager.MyAccount) {
			// The count shows only when the local player won with streak > 0 in a normal or AI
			// game. For example, streak 3 is formatted into the rank text template. Every other
			// case falls through and hides the label.
			if (stageManager.TheGameType == StageManager.GameType.TypeNormal || stageManager.TheGameType == StageManager.GameType.TypeAI) {
                stringBuilder.Append(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ResultWnd_SetLabelRank01), streak));
                labelManager.SetLabel(Label.LabelVictories, stringBuilder.ToString());
                labelManager.SetActive(Label.LabelVictories, true);
                return;
            }
        }
        // 条件未達成なら非表示
        labelManager.SetActive(Label.LabelVictories, false);
    }

    /// <summary>
    /// Destroys the streak effect spawned at the end of the tween chain, if the chain got that far.
    /// </summary>
    public void Clear()
    {
        if (effectStreak != null)
        {
            UnityEngine.Object.Destroy(effectStreak.gameObject);
        }
    }

}
