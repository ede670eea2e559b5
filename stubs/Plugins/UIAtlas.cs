// Stand-in for NGUI 2.x UIAtlas, for this project's callers (only referenced as a field type).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
