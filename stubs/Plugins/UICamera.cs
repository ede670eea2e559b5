// Stand-in for NGUI 2.x UICamera, for this project's callers (its Camera is Component.camera; enabled is Behaviour.enabled).
using UnityEngine;

public class UICamera : MonoBehaviour
{
}
