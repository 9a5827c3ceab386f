/*
 * Moves a transform from its position to a fixed target along a curved path, one step per Update
 * call. SetInfo must run first. It records the start time and a duration of distance divided by
 * speed. It also stores the midpoint (center) and the start and end positions as offsets from that
 * midpoint. Update interpolates between those offsets, adds bending scaled by sin(pi*t), adds
 * center back, and returns false once the position matches the target.
 */
using UnityEngine;

public class ArcMover {

    private float start;
    private float length;

    private Transform transform;
    private Vector3 attackedPosition = Vector3.zero;

    private Vector3 center = Vector3.zero;
    private Vector3 startCenter = Vector3.zero;
    private Vector3 endCenter = Vector3.zero;

    /// <summary>
    /// Peak sideways or upward push at the halfway point: sin(0.5*pi) is 1, so with this default
    /// the path rises 1.5 units above the straight line at mid-flight.
    /// </summary>
    private Vector3 bending = new Vector3(0.0f, 1.5f, 0.0f);
    private Vector3 centerbending = Vector3.zero;

    private Vector3 offset = new Vector3(0.0f, 0.0f, 0.0f);

    private bool useLookAt = true;

    public ArcMover() {}

    public Vector3 OffSet {
        set { offset = value; }
    }

    public Vector3 Bending {
        set { bending = value; }
    }

    public void SetInfo(Transform theTransform, Vector3 targetPosition, float Speed, bool lookAt = true) {

        // 가까우면 가깝게 변화 하도록 높이 넉넉하게 잡기
        float wideRatio = 1.0f;
        if (theTransform.position == targetPosition) {
            wideRatio = 10.0f;
        }

        transform = theTransform;
        attackedPosition = targetPosition;
        // Translate works in the transform's local frame, so the offset follows its current
        // rotation; distance and center below are measured from the shifted position.
        transform.Translate(offset);
        start = Time.time;

        float dist = Vector3.Distance(transform.position, attackedPosition) * wideRatio;
        // Flight duration in seconds, for example a distance of 8 at speed 8 gives 1 second.
        length = dist / Speed;

        center = (transform.position + attackedPosition) * 0.5f;
        startCenter = transform.position - center;
        endCenter = attackedPosition - center;

        // Raised midpoint used as the look target during the first half of the flight.
        centerbending = center + bending;

        useLookAt = lookAt;
    }

    public bool Update() {

        float fracComplete = (Time.fixedTime - start) / length;
        // Clamping keeps curve at 0 once time runs out, and Vector3.Lerp clamps its t as well, so
        // the point then rests at endCenter.
        float curve = Mathf.Sin(Mathf.Clamp01(fracComplete) * Mathf.PI);

        Vector3 value = Vector3.Lerp(startCenter, endCenter, fracComplete);
        value.x += bending.x * curve;
        value.y += bending.y * curve;
        value.z += bending.z * curve;
        transform.position = value;
        transform.position += center;

        if (useLookAt) { UpdateLookAt(); }
        
        // On arrival, snaps exactly onto the target and reports false so callers can stop calling
        // Update.
        if (MonoSingleton<UtilManager>.Instance.IsEqual(transform.position, attackedPosition) == true) {
            transform.position = attackedPosition;
            return false;
        }

        return true;
    }

    private void UpdateLookAt() {

        // Faces the raised midpoint while rising, then the target while descending.
        if (Time.fixedTime - start < length / 2.0f) {
            transform.LookAt(centerbending);
        } else {
            transform.LookAt(attackedPosition);
        }
    }
}
