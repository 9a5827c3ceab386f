/// <summary>
/// Shows that a unit is silenced, and does nothing else: OnInit finds the shared EffectManager,
/// OnFire creates a Silence effect on this unit's transform and keeps it, and Clear ends that
/// effect by setting Alive to false.
/// </summary>
public class BuffSilence : Buff
{
	private Effect effect;
	private EffectManager effectManager;
	
	public BuffSilence()
	{
	}
	
	protected override void SetType()
	{
		type = Type.Silence;
	}
	
	protected override void OnInit()
	{
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}
	
	protected override void SetArguments()
	{
	}
	
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffSilence_GetExplanation);
	}
	
	protected override void OnFire()
	{
		if(effectManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		effect = effectManager.Create(Effect.Type.Silence, transform, null, true, true);
		if(effect == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}
	
	public override void Clear()
	{
		// If OnFire never created an effect, for example because the manager lookup failed, Clear
		// has nothing to end.
		if(effect == null) {
			return;
		}
		
		effect.Alive = false;
	}
}
