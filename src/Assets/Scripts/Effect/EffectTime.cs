using UnityEngine;

//***********************************************************
// EffectTime
// 정해진 시간(GetLength) 동안만 보이는 이펙트.
// 인수 0 은 부모 Transform. OnCreate 에서 시작 시간을 잰다.
//***********************************************************
public abstract class EffectTime : Effect
{
	protected Transform parentTransform = null;
	protected float lapse = 0.0f;

	protected abstract float GetLength();

	protected override void SetArguments()
	{
		parentTransform = GetArgument(0) as Transform;
	}

	protected override void OnCreate()
	{
		lapse = Time.time;
	}

	protected override void OnUpdate()
	{
		if (Time.time - lapse < GetLength()) { return; }

		alive = false;

		if (gameObject != null)
		{
			gameObject.SetActive(false);
		}
	}
}
