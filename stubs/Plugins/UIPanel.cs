// Stand-in for NGUI 2.x UIPanel, for this project's callers (a marker component; pages show and hide its GameObject).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
