/*
 * Spins this object about AroundAxis in local space at Speed degrees per second.
 */
using UnityEngine;

public class ObjectRotation : MonoBehaviour
{
    public Vector3 AroundAxis = Vector3.up;
    public float Speed = 1.0f;

    void Update()
    {
        // RotateAroundLocal takes radians.
        this.transform.RotateAroundLocal(AroundAxis, Speed * Mathf.Deg2Rad * Time.deltaTime);
    }
}
