// Stand-in for NGUI 2.x UIFont, for this project's callers.
using UnityEngine;

public class UIFont : MonoBehaviour
{
    // Glyph height in pixels.
    public int size = 20;
}
