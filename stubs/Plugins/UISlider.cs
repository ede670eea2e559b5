// Stand-in for NGUI 2.x UISlider, for this project's callers.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    // On a change, functionName(new value) is sent to eventReceiver (nothing when it is unset).
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";

    private float mValue = 1f;

    // 0..1; values under 0.001 count as 0.
    public float sliderValue
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v < 0.001f)
            {
                v = 0f;
            }
            if (mValue != v)
            {
                mValue = v;
                if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                {
                    eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
