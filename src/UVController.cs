/*
 * Sets the target material's texture offset to one of several preset offsets, ignoring
 * out-of-range indices.
 */
using UnityEngine;

public class UVController : MonoBehaviour
{
    public Renderer Target;
    public Vector2[] UVSets;
    
    public void SetCurrentUV(int index)
    {
        if (index >= 0 && index < UVSets.Length)
        {
            Target.material.mainTextureOffset = UVSets[index];
        }
    }
}
