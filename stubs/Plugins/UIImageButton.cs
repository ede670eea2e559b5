// Stand-in for NGUI 2.x UIImageButton, for this project's callers.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    // Shows the pressed image while held, the normal one after release.
    void OnPress(bool pressed)
    {
        if (enabled && target != null)
        {
            target.spriteName = pressed ? pressedSprite : normalSprite;
            target.MakePixelPerfect();
        }
    }
}
