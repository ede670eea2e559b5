using UnityEngine;

/// <summary>
/// Spins the object about a local axis at Speed degrees per second.
/// </summary>
public class ObjectRotation : MonoBehaviour
{
    public Vector3 AroundAxis = Vector3.up;
    public float Speed = 1.0f;

    void Update()
    {
        this.transform.RotateAroundLocal(AroundAxis, Speed * Time.deltaTime);
    }
}
