using UnityEngine;

//***********************************************************
// EffectNormal
// 자기 클래스가 없는 이펙트 뷰에 붙는 보통 이펙트.
// 종류(type)와 길이(length, 초)는 뷰에서 정한다: length 가 0 이면 Alive = false 까지 남는다.
// 대상(인수 1)이 있으면 대상 위치에, 없으면 부모(인수 0) 위치에 있고, 살아 있는 동안 따라간다.
//***********************************************************
public class EffectNormal : Effect
{
	[SerializeField]
	private float length = 0.0f;

	private Transform parentTransform = null;
	private Transform targetTransform = null;
	private float lapse = 0.0f;

	protected override void SetType()
	{
		// 뷰에서 정한다.
	}

	protected override void SetArguments()
	{
		parentTransform = GetArgument(0) as Transform;
		targetTransform = GetArgument(1) as Transform;
	}

	protected override void OnCreate()
	{
		Follow();
		lapse = Time.time;
	}

	protected override void OnUpdate()
	{
		Follow();

		if (length <= 0.0f) { return; }
		if (Time.time - lapse < length) { return; }

		Alive = false;
	}

	private void Follow()
	{
		Transform theTransform = targetTransform != null ? targetTransform : parentTransform;
		if (theTransform == null) { return; }

		transform.position = theTransform.position;
	}
}
