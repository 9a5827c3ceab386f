/*
 * Jitters this object's local position around its starting point, picking a new random offset
 * every 0.1 seconds: x within ±17, y from 0 down to -25.
 */
using UnityEngine;

public class Shake : MonoBehaviour {
    private float Length = 0.1f;
    private float lapse;
    private Vector3 positionFix;
    private Vector3 positionShake = new Vector3();

    void Start () {
        this.lapse = Time.time;
        this.positionFix = this.transform.localPosition;
    }

	void Update () {
        if ((Time.time - this.lapse) < this.Length) return;
        this.lapse = Time.time;
        this.positionShake.x = UnityEngine.Random.Range(-17f, 17f) + positionFix.x;
        this.positionShake.y = UnityEngine.Random.Range(-25f, 0f) + positionFix.y;
        // z is forced to 0 instead of being kept from the starting position.
        this.positionShake.z = 0;
        this.transform.localPosition = this.positionShake;
	}
}
