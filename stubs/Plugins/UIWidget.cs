// Stand-in for NGUI 2.x UIWidget (base of labels and sprites), for this project's callers.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    // Nothing is drawn, so there is no pixel size to snap to; sizes stay as set.
    public virtual void MakePixelPerfect()
    {
    }
}
