// Stand-in for NGUI 2.x UIRoot, for this project's callers.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    // Virtual screen height the UI is laid out for.
    public int manualHeight = 720;
}
