// Stand-in for NGUI's SpringPosition (NGUI can't be had here): springs its object's position to a target over the
// frames, then calls onFinished.
using UnityEngine;

/// <summary>
/// Each frame springs the position toward target; once the squared gap falls to a
/// hundred-thousandth of the first frame's, it snaps, disables itself and calls onFinished.
/// </summary>
public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPosition current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace;
	public OnFinished onFinished;

	private float mThreshold;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled)
		{
			sp.mThreshold = 0f;
			sp.enabled = true;
		}
		return sp;
	}

	private void Update()
	{
		Vector3 position = worldSpace ? transform.position : transform.localPosition;
		if (mThreshold == 0f) mThreshold = (target - position).sqrMagnitude * 0.00001f;
		position = NGUIMath.SpringLerp(position, target, strength, Time.deltaTime);
		bool done = mThreshold >= (target - position).sqrMagnitude;
		if (done) position = target;
		if (worldSpace) transform.position = position;
		else transform.localPosition = position;
		if (!done) return;
		enabled = false;
		current = this;
		try
		{
			if (onFinished != null) onFinished();
		}
		finally
		{
			current = null;
		}
	}
}
