/*
 * Runs once in Awake. It keeps the current screen size in windowed mode and, on screens
 * proportionally taller than the 960x640 design, raises UIRoot.manualHeight so the design width
 * fits.
 */
using UnityEngine;

public class ResolutionAdapter : MonoBehaviour {

    public int BackgroundHeight = 640;      //设计展示分辨率
    public int BackgroundWidth = 960;    //设计展示分辨率

    void Awake()
    {
        UIRoot UI_Root = gameObject.GetComponent<UIRoot>();
        int WindowWidth = Screen.width;
        int WindowHight = Screen.height;
        Screen.SetResolution(WindowWidth, WindowHight, false);

        if (UI_Root != null)
        {
            float widthScale = (float)WindowWidth / (float)BackgroundWidth;
            float heightScale = (float)WindowHight / (float)BackgroundHeight;

            // Example: 1024x768 gives scales 1.067 and 1.2, so manualHeight = 960*768/1024 = 720.
            if (widthScale < heightScale)
            {
                UI_Root.manualHeight = BackgroundWidth * WindowHight / WindowWidth;
            }
        }
    }
}
