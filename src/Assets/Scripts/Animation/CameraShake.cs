using UnityEngine;

// 메인 카메라를 흔든다. 받은 세기만큼 흔들고 세기는 점점 줄어든다. (유닛 피격)
public class CameraShake : MonoBehaviour
{
	// 초당 줄어드는 세기
	private const float Decrease = 1.0f;

	private float shake;
	private bool shaking;
	private Vector3 originPosition;

	public void SetShake(float value)
	{
		if(shaking == false)
		{
			originPosition = transform.localPosition;
		}

		shake = value;
		shaking = true;
	}

	// 흔들기를 멈추고 제자리로 돌린다.
	public void Reset()
	{
		if(shaking)
		{
			transform.localPosition = originPosition;
		}

		shake = 0.0f;
		shaking = false;
	}

	private void LateUpdate()
	{
		if(shaking == false)
		{
			return;
		}

		if(shake <= 0.0f)
		{
			Reset();
			return;
		}

		transform.localPosition = originPosition + new Vector3(Random.Range(-shake, shake), Random.Range(-shake, shake), 0.0f);
		shake -= Decrease * Time.deltaTime;
	}
}
