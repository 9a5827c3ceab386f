/// <summary>
/// Turns a caster's skill attack on this unit. SetArguments reads the caster's Identifier from
/// argument 0. OnFire shows a ViperSkill effect, fires the caster's Skill01 weapon at this unit in
/// the Suspend state, stores the fireId it returns and logs the damage. On the action turn when
/// live reaches zero, ReFire is called with the stored fireId, using this unit as both source and
/// target. While the buff lasts, the unit cannot take its own action turn, and Clear ends the
/// effect.
/// </summary>
public class BuffViper : Buff
{
	private Identifier identifier;
	private Identifier identifierCaster;
	private Effect effect;
	private EffectManager effectManager;
	private WeaponManager weaponManager;
	private PlayLogger playLogger;
	/// <summary>
	/// Stays -1 until OnFire stores the id that WeaponManager.Fire returns.
	/// </summary>
	private int fireId = -1;
	
	public BuffViper()
	{
	}
	
	protected override void SetType()
	{
		type = Type.Viper;
	}
	
	protected override void OnInit()
	{
		identifier = GetComponent<Identifier>();
		if(identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
		if(weaponManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if(playLogger == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}
	
	protected override void SetArguments()
	{
		identifierCaster = (Identifier)GetArgument(0);
		if(identifierCaster == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}
	
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffViper_GetExplanation);
	}
	
	protected override void OnFire()
	{
		if(effectManager == null || weaponManager == null || identifierCaster == null || identifier == null || playLogger == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		effect = effectManager.Create(Effect.Type.ViperSkill, transform, null, true, true);
		if(effect == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		WeaponManager.ReturnValue returnValue = weaponManager.Fire(identifierCaster, identifier, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Suspend);
		fireId = returnValue.fireId;
		playLogger.LogAttack(identifier, returnValue.damage);
	}
	
	protected override void OnActionTurn()
	{
		if(weaponManager == null || identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// Turns where live is still above zero do nothing.
		if(live != 0) {
			return;
		}
		
		weaponManager.ReFire(fireId, identifier, identifier);
	}
	
	public override void Clear()
	{
		if(effect != null) {
			effect.Alive = false;
		}
	}
	
	public override bool IsCanActionTurn()
	{
		return false;
	}
}
