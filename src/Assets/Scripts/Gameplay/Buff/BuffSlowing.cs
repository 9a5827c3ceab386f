/// <summary>
/// Slows a unit: OnInit stores the unit's Ability, the game window and the EffectManager. OnFire
/// creates a slowing effect and, if the unit still has movement left, shows a floating movement
/// label. While the buff is active, IsCanMove and IsCanPush return false. Clear does not end the
/// effect; it starts the effect's own animation.
/// </summary>
public class BuffSlowing : Buff
{
	private Ability ability;
	private GameWnd gameWnd;
	private EffectSlowing effect;
	private EffectManager effectManager;
	
	private enum ValueIndex
	{
		MoveDown,
	}
	
	public BuffSlowing()
	{
	}
	
	protected override void SetType()
	{
		type = Type.Slowing;
	}
	
	protected override void OnInit()
	{
		ability = GetComponent<Ability>();
		if(ability == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if(gameWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
	}
	
	protected override void SetArguments()
	{
	}
	
	public override string GetExplanation()
	{
		// The explanation text is a format string, and its first placeholder gets the MoveDown
		// value.
		return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffSlowing_GetExplanation), GetValue((int)ValueIndex.MoveDown));
	}
	
	protected override void OnFire()
	{
		// A failed lookup in OnInit leaves its field null, so OnFire then returns without doing
		// anything.
		if (ability == null || effectManager == null || gameWnd == null) {
			return;
		}
		
		effect = effectManager.Create(Effect.Type.Slowing, transform, null, true, true) as EffectSlowing;
		if (effect == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// The label shows the negative of CurrentMove: a CurrentMove of 3 shows -3, and with zero
		// movement no label appears. Ability itself is not changed here.
		if (ability.CurrentMove > 0) {
			gameWnd.TheAttackJudgementWnd.CreateLabel(AttackJudgementWnd.Label.LabelMove, transform.position, -ability.CurrentMove, string.Empty, 0);
		}
	}
	
	public override void Clear()
	{
		if(effect != null) {
			effect.StartAnimation();
		}
	}
	
	public override bool IsCanMove()
	{
		return false;
	}
	
	public override bool IsCanPush()
	{
		return false;
	}
}
