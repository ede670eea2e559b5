/*
 * Shows one betting slot's own chips, table total and rate through DigitDisplay labels. Each label
 * is redrawn only when its cached value changes, tinted BetColor when nonzero and NoBetColor when
 * zero. A click forwards the slot number to GamePlay while betting is open. SetTotalChip can fake
 * a short button press timed by mPressCountdown, which Update ticks each frame.
 */
using UnityEngine;

public class BetSlot : MonoBehaviour
{
    public int Slot;
    public DigitDisplay SelfChipLabel;
    public DigitDisplay TotalChipLabel;
    public DigitDisplay RateLabel;
    public UIImageButton Button;

    public Color NoBetColor = Color.grey;
    public Color BetColor = Color.white;

    public float PressTime = 0.25f;

    uint mSelfChip = 0;
    uint mTotalChip = 0;
    uint mRate = 0;

    Countdown mPressCountdown = new Countdown();

    void Start()
    {
        // SetChip skips values equal to the cached ones, which start at 0, so going through 1
        // first forces both labels to draw 0 in NoBetColor.
        SetChip(1, 1); //whicheveer value
        SetChip(0, 0);
    }

    void Update()
    {
        mPressCountdown.Update(Time.deltaTime);
    }

    void On_DoBet()
    {
        if (GamePlay.Instance.IsBeting)
        {
            GamePlay.Instance.DoBet(Slot);
        }
    }

    public void Reset()
    {
        SetChip(0, 0);
    }

    public void SetChip(uint selfChip, uint totalChip)
    {
        if (selfChip != mSelfChip)
        {
            mSelfChip = selfChip;
            SelfChipLabel.SetNumber(selfChip);

            if (mSelfChip != 0)
            {
                SelfChipLabel.Color = BetColor;
            }
            else
            {
                SelfChipLabel.Color = NoBetColor;
            }
        }

        if (totalChip != mTotalChip)
        {
            mTotalChip = totalChip;
            TotalChipLabel.SetNumber(mTotalChip);

            if (mTotalChip != 0)
            {
                TotalChipLabel.Color = BetColor;
            }
            else
            {
                TotalChipLabel.Color = NoBetColor;
            }
        }
    }

    public void SetTotalChip(uint totalChip, bool animated)
    {
        if (totalChip != mTotalChip)
        {
            mTotalChip = totalChip;
            TotalChipLabel.SetNumber(mTotalChip);

            if (mTotalChip != 0)
            {
                TotalChipLabel.Color = BetColor;
            }
            else
            {
                TotalChipLabel.Color = NoBetColor;
            }

            // A press already under way is not restarted, so a burst of total updates gives one
            // press lasting PressTime seconds, ended by EndPressAnimation.
            if (animated && !mPressCountdown.Enabled)
            {
                Button.SendMessage("OnPress", true);
                mPressCountdown.Restart(PressTime, EndPressAnimation);
            }
        }
    }

    void EndPressAnimation()
    {
        Button.SendMessage("OnPress", false);
    }

    public void SetRate(uint rate)
    {
        if (mRate != rate)
        {
            mRate = rate;
            RateLabel.SetNumber(mRate);

            if (mRate != 0)
            {
                RateLabel.Color = BetColor;
            }
            else
            {
                RateLabel.Color = NoBetColor;
            }
        }
    }
}
