/*
 * Shows a panel that counts down the seconds until a game starts. Show reactivates the object and
 * restarts the countdown, passing the label-refresh and hide methods as its callbacks, and Update
 * advances the countdown by frame time while it is enabled.
 */
using UnityEngine;

public class WaitMessagePanel : MonoBehaviour
{
    public UILabel WaitMessageLabel;
    private Countdown mCountdown = new Countdown();

    private void Update()
    {
        if (mCountdown.Enabled)
        {
            mCountdown.Update(Time.deltaTime);
        }
    }

    public bool IsVisible
    {
        get { return gameObject.active; }
    }

    public void Show(int waitTime)
    {
        gameObject.SetActiveRecursively(true);

        mCountdown.Restart(
            waitTime,
            this.UpdateTime,
            this.EndUpdateTime
        );
    }

    private void UpdateTime()
    {
        // Rounding up means 2.3 seconds left displays as 3.
        WaitMessageLabel.text = string.Format("游戏{0}秒开始", Mathf.CeilToInt(mCountdown.TimeLeft));
    }

    private void EndUpdateTime()
    {
        this.Hide();
    }

    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }
}
