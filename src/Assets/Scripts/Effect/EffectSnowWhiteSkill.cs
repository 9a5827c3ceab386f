/*
 * Flies an effect from the parent's position straight toward a target Transform at a fixed speed,
 * following the target if it moves. It sets End and Alive = false on arrival, when the target
 * disappears, or at once if either argument is missing.
 */
using UnityEngine;

//***********************************************************
// EffectSnowWhiteSkill
// 백설공주(인수 0)에서 난쟁이 토큰(인수 1)까지 날아간다 (SkillSnowWhite).
// 도착하면 End 가 되고 사라진다.
//***********************************************************
public class EffectSnowWhiteSkill : Effect
{
	const float Speed = 5.0f;

	private Transform parentTransform = null;
	private Transform targetTransform = null;
	private bool end = false;

	/// <summary>
	/// Lets the caller poll for completion; it is set only by Finish.
	/// </summary>
	public bool End { get { return end; } }

	protected override void SetType()
	{
		type = Type.SnowWhiteSkill;
	}

	protected override void SetArguments()
	{
		parentTransform = GetArgument(0) as Transform;
		targetTransform = GetArgument(1) as Transform;
	}

	protected override void OnCreate()
	{
		end = false;

		if (parentTransform == null || targetTransform == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			Finish();
			return;
		}

		transform.position = parentTransform.position;
	}

	protected override void OnUpdate()
	{
		if (targetTransform == null)
		{
			Finish();
			return;
		}

		// MoveTowards never overshoots. At 5 units a second and 60 frames a second each step is
		// about 0.083 units, and the last step is cut short so it lands on the target.
		transform.position = Vector3.MoveTowards(transform.position, targetTransform.position, Time.deltaTime * Speed);

		if (MonoSingleton<UtilManager>.Instance.IsEqual(transform.position, targetTransform.position) == false) { return; }

		Finish();
	}

	private void Finish()
	{
		end = true;
		Alive = false;
	}
}
