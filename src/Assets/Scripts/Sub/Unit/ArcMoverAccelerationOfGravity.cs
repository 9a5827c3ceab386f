/*
 * Moves a transform along a gravity arc to a target: SetInfo derives gravity and launch velocity
 * once, then each Update call places it by elapsed Time.time until it lands.
 */
using UnityEngine;

public class ArcMoverAccelerationOfGravity {

    private Vector3 startPosition = Vector3.zero;
    private Vector3 destPosition = Vector3.zero;
    private Vector3 velocityPosition = Vector3.zero;

    private float maxHeight;
    private float maxHeightTime;
    private float gravity;

    private float startTime;

    private Transform transform;

    public void SetInfo(Transform theTransform, Vector3 targetPosition, float theMaxHeight, float theMaxHeightTime) {
        transform = theTransform;

        startPosition = theTransform.position;
        destPosition = targetPosition;
        maxHeight = theMaxHeight;
        maxHeightTime = theMaxHeightTime;

        float yDistance = destPosition.y - startPosition.y;
        float y0Distance = maxHeight - startPosition.y;
        // With h = maxHeight - start.y and apex time T: g = 2h/T², vy = sqrt(2gh); h = 2, T = 1
        // gives g = 4, vy = 4.
        gravity = (2.0f * y0Distance) / (maxHeightTime * maxHeightTime);
        velocityPosition.y = Mathf.Sqrt(2.0f * gravity * y0Distance);
        float c = -2.0f * velocityPosition.y;
        // Later root of g t² - 2vy t + 2·yDistance = 0, the time to come down to the target
        // height; for the example at equal heights t = 2.
        float t = (-c + Mathf.Sqrt((c * c) - (4.0f * gravity * 2.0f * yDistance))) / (2.0f * gravity);
        velocityPosition.x = (destPosition.x - startPosition.x) / t;
        velocityPosition.z = (destPosition.z - startPosition.z) / t;

        startTime = Time.time;
    }

    public bool Update() {
        if (MonoSingleton<UtilManager>.Instance.IsEqual(transform.position, destPosition)) {
            return false;
        }

        float currentTime = Time.time - startTime;
        Vector3 currentPosition = Vector3.zero;
        currentPosition.x = startPosition.x + (velocityPosition.x * currentTime);
        currentPosition.y = startPosition.y + (velocityPosition.y * currentTime) - (0.5f * gravity * currentTime * currentTime);
        currentPosition.z = startPosition.z + (velocityPosition.z * currentTime);

        // Landing is judged at y = 0, not at the target height; the transform then snaps to the
        // target.
        if (currentPosition.y < 0.0f) {
            transform.position = destPosition;
            return false;
        }

        transform.position = currentPosition;

        return true;
    }
}
