// Stand-in for NGUI 2.x UIButtonMessage, for this project's callers (the scene's buttons).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    // Receiver of the message; its own GameObject when not set.
    public GameObject target;
    public string functionName;

    // A click sends functionName(the button's GameObject) to the target.
    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
        {
            return;
        }
        if (target == null)
        {
            target = gameObject;
        }
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
