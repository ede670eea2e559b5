// Stand-in for NGUI 2.x UIScrollBar, for this project's callers.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
    public delegate void OnScrollBarChange(UIScrollBar sb);

    // Called from the scrollValue setter whenever the value changes.
    public OnScrollBarChange onChange;

    private float mScroll;

    // 0..1.
    public float scrollValue
    {
        get { return mScroll; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mScroll != v)
            {
                mScroll = v;
                if (onChange != null)
                {
                    onChange(this);
                }
            }
        }
    }
}
