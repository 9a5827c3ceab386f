/*
 * Each physics step, zeroes the rotation unless the quaternion's y component is already near zero.
 */
using UnityEngine;

public class Fixed : MonoBehaviour
{
    private void FixedUpdate()
    {
        if (Mathf.Approximately(transform.rotation.y, 0.0f)) return;

        transform.eulerAngles = Vector3.zero;
    }
}
