/*
 * Relays an animation event's string argument to the method named FunctionName on Target through
 * SendMessage.
 */
using UnityEngine;

public class AnimEventDispatcher : MonoBehaviour {
    public GameObject Target;
    public string FunctionName;
    public void On_AnimationEvent(string param)
    {
        if (Target != null && !string.IsNullOrEmpty(FunctionName))
        {
            Target.SendMessage(FunctionName, param);
        }
    }
}
