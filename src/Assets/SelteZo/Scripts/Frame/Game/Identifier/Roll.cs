/*
 * Spins the object about its local up axis at 100 degrees per second while TheRolling is true.
 */
using UnityEngine;

public class Roll : MonoBehaviour
{
    private const float Speed = 100.0f;

    private bool rolling = false;

    private void Update()
    {
        if (rolling == false) return;

        transform.Rotate (Vector3.up, Time.deltaTime * Speed);
    }

    public bool TheRolling
    { set { rolling = value; } }
}
