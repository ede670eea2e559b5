/*
 * Animates a row of dots. Every Interval seconds, DoStep shows one more sprite. After the last
 * sprite, every dot is hidden and the cycle repeats. Update advances the Countdown each frame
 * while it is enabled, and each step restarts it with DoStep as the callback.
 */
using UnityEngine;

public class ProgressDots : MonoBehaviour {
    public UISprite[] Sprites;
    public float Interval = 1.0f;
    int mLastVisible = -1;
    Countdown mCountdown = new Countdown();

    void Update()
    {
        if (mCountdown.Enabled)
        {
            mCountdown.Update(Time.deltaTime);
        }
    }

    void OnEnable()
    {
        // Resetting to -1 makes the first step show only the first dot.
        mLastVisible = -1;  
        mCountdown.Restart(Interval, DoStep);
    }

    void DoStep()
    {
        ++mLastVisible;
        mCountdown.Restart(Interval, DoStep);
        // With three sprites, the steps reach indices 0, 1 and 2. The next step gives 3, which
        // wraps to -1 and hides every dot.
        if (mLastVisible >= Sprites.Length)
        {
            mLastVisible = -1;
        }
        for (int i = 0; i < Sprites.Length; ++i)
        {
            if (i <= mLastVisible)
            {
                Sprites[i].gameObject.SetActiveRecursively(true);
            }
            else
            {
                Sprites[i].gameObject.SetActiveRecursively(false);
            }
        }
    }

    public void Show()
    {
        gameObject.SetActiveRecursively(true);
        // Dots start hidden until the first step.
        for (int i = 0; i < Sprites.Length; ++i)
        {
            Sprites[i].gameObject.SetActiveRecursively(false);
        }
    }

    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }
}
