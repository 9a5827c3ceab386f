/*
 * State factory for the skill action. Create builds a SkillActionMainState for the Main ID; for
 * any other ID it logs an error and returns null.
 */
using UnityEngine;

//***********************************************************
// SkillActionStateManager
// 스킬 행동(SkillAction)의 상태 관리자.
//***********************************************************
public class SkillActionStateManager : StateManager<SkillActionStateID, SkillAction, SkillActionStateManager>
{
	public SkillActionStateManager()
	{
	}

	protected override State<SkillActionStateID, SkillAction, SkillActionStateManager> Create(SkillActionStateID theID)
	{
		switch (theID)
		{
		case SkillActionStateID.Main:
			return new SkillActionMainState();
		}

		MonoSingleton<CLog>.Instance.ErrorLog();
		return null;
	}
}
