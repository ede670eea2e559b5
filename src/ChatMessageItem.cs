/*
 * Shows a chat line by activating the object and setting its label, then hides it when the
 * countdown, ticked with frame time in Update, ends; each new message restarts that timer.
 */
using UnityEngine;

public class ChatMessageItem : MonoBehaviour
{
    public UILabel MessageLabel;

    Countdown mCountdown = new Countdown();

    public void ShowMessage(string text)
    {
        gameObject.SetActiveRecursively(true);
        MessageLabel.text = text;
        mCountdown.Restart(GameConstants.MESSAGE_DISPLAY_TIME, HideMessage);
    }

    public void HideMessage()
    {
        gameObject.SetActiveRecursively(false);
    }

    void Update()
    {
        mCountdown.Update(Time.deltaTime);
    }
}
