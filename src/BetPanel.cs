/*
 * Drives the betting panel. Update redraws the player's gold, scaled down by the room rate,
 * whenever it changes, and lays out the coin sprite and background around the label. Initialize,
 * BeginRound, UpdateBetInfo and ClearBetInfo push rates and chip counts into BetSlot components,
 * each found by its 1-based slot number through FindSlot. Show and Hide play the fly-in and
 * fly-out animations and track visibility, while the animation-done handlers swap the offline or
 * online buttons. Enable resets the gold cache so the next Update redraws.
 */
using System;
using UnityEngine;

public class BetPanel : MonoBehaviour
{
    public UILabel GoldLabel;
    public UISprite GoldSprite;
    public UISprite GoldBackground;
    public BetSlot[] Slots;
    public int GoldSpriteInterval = 5;
    public GameObject OfflineBetButton;
    public GameObject OnlineBetButton;
    public GameObject ChangeTableButton;

    bool mBetPanelVisible = false;
    bool mInitialized = false;
    /// <summary>
    /// Last gold drawn. Enable resets it to UInt32.MaxValue, and mInitialized forces the first draw
    /// regardless of its value.
    /// </summary>
    uint mLastGold = UInt32.MaxValue;

    Vector3 mVector3Cache = Vector3.zero;

    public bool IsVisible
    {
        get { return mBetPanelVisible; }
    }

    void Update()
    {
        // Nothing is drawn until PlayerInfo is there, on the first run too.
        if (GamePlay.Instance.PlayerInfo != null && (!mInitialized || mLastGold != GamePlay.Instance.PlayerInfo.Gold))
        {
            mInitialized = true;
            mLastGold = GamePlay.Instance.PlayerInfo.Gold;

            // Gold is shown in room units with integer division, so 5005 gold at RoomRate 10 reads
            // 500.
            GoldLabel.text = string.Format("{0}", GamePlay.Instance.PlayerInfo.Gold / (uint)GamePlay.Instance.RoomRate);
            // offset is the label's rendered width plus GoldSpriteInterval. The coin sprite moves
            // that far left of the label, and the background is stretched to that width plus the
            // sprite's width.
            float offset = GoldLabel.relativeSize.x * GoldLabel.font.size + GoldSpriteInterval;
            mVector3Cache = GoldLabel.transform.localPosition;
            mVector3Cache.x -= offset;
            GoldSprite.transform.localPosition = mVector3Cache;

            mVector3Cache = GoldBackground.transform.localScale;
            mVector3Cache.x = offset + GoldSprite.transform.localScale.x;
            GoldBackground.transform.localScale = mVector3Cache;
        }
    }

    /// <summary>
    /// Slot numbers run row * ANIMAL_COUNT + col + 1, and each column's random rate comes from
    /// RATIO_RANGE[col], so an animal shares one range across colors. Slots 13 to 15 then get fixed
    /// rates, and slots absent from Slots are skipped.
    /// </summary>
    public void Initialize()
    {
        BetSlot slot = null;
        int index = 0;
        for (int row = 0; row < GameConstants.COLOR_COUNT; ++row)
        {
            for (int col = 0; col < (int)AnimalType.ANIMAL_COUNT; ++col)
            {
                index = row * (int)AnimalType.ANIMAL_COUNT + col;
                slot = FindSlot(index + 1);
                if (slot != null)
                {
                    slot.SetRate((uint)UnityEngine.Random.Range(GameConstants.RATIO_RANGE[col].Min, GameConstants.RATIO_RANGE[col].Max));
                }
            }
        }

        slot = FindSlot(13);
        if (slot != null)
        {
            slot.SetRate(2);
        }

        slot = FindSlot(14);
        if (slot != null)
        {
            slot.SetRate(7);
        }

        slot = FindSlot(15);
        if (slot != null)
        {
            slot.SetRate(2);
        }
    }

    public void UpdateBetInfo(TAckMsgPayGame args)
    {
        uint rate = GlobalData.Instance.Room.Rate;
        for (int i = 0; i < GameConstants.SLOT_COUNT; ++i)
        {
            BetSlot slot = FindSlot(i + 1);
            if (slot != null)
            {
                slot.SetChip(args.Slot[i] / rate, args.Total[i] / rate);
            }
        }
    }

    /// <summary>
    /// Only totals change here, and the press animation plays only for bets made by other users.
    /// </summary>
    public void UpdateBetInfo(TNtyMsgPayGame args)
    {
        uint rate = GlobalData.Instance.Room.Rate;
        for (int i = 0; i < GameConstants.SLOT_COUNT; ++i)
        {
            BetSlot slot = FindSlot(i + 1);
            if (slot != null)
            {
                slot.SetTotalChip(args.Total[i] / rate, args.UserId != GlobalData.Instance.Self.UserId);
            }
        }
    }

    public void BeginRound(TAckMsgBeginRound args)
    {
        for (int i = 0; i < GameConstants.SLOT_COUNT; ++i)
        {
            BetSlot slot = FindSlot(i + 1);
            if (slot != null)
            {
                slot.SetRate(args.Rate[i]);
                slot.SetChip(0, 0);
            }
        }
        Show();
    }

    public void ClearBetInfo()
    {
        for (int i = 0; i < GameConstants.SLOT_COUNT; ++i)
        {
            BetSlot slot = FindSlot(i + 1);
            if (slot != null)
            {
                slot.SetChip(0, 0);
            }
        }
    }

    /// <summary>
    /// Returns the first slot with a matching Slot number, or null, which every caller checks, so
    /// the order of the Slots array does not matter.
    /// </summary>
    BetSlot FindSlot(int slot)
    {
        BetSlot betSlot = null;
        for (int i = 0; i < Slots.Length; ++i)
        {
            if (Slots[i].Slot == slot)
            {
                betSlot = Slots[i];
                break;
            }
        }

        return betSlot;
    }

    void ContinueBet_Clicked()
    {
        GamePlay.Instance.ContinueLastBet();
    }

    void CancelBet_Clicked()
    {
        GamePlay.Instance.ClearBet();
    }

    public void Show()
    {
        if (!mBetPanelVisible)
        {
            gameObject.animation.Play("BetPanel_FlyIn", PlayMode.StopAll);
            mBetPanelVisible = true;
        }
    }

    /// <summary>
    /// The instant path jumps the clip to its end (time = length, Sample, Stop) and calls
    /// On_FlyOutAnimDone directly, so the buttons come back at once.
    /// </summary>
    public void Hide(bool animated = true)
    {
        if (mBetPanelVisible)
        {
            gameObject.animation.Play("BetPanel_FlyOut", PlayMode.StopAll);
            mBetPanelVisible = false;
            if (!animated)
            {
                AnimationState state = gameObject.animation["BetPanel_FlyOut"];
                state.time = state.length;
                gameObject.animation.Sample();
                gameObject.animation.Stop();

                On_FlyOutAnimDone();
            }
        }
    }

    /// <summary>
    /// Offline mode hides only the offline bet button, and online mode hides the online bet and
    /// change-table buttons. On_FlyOutAnimDone reverses this.
    /// </summary>
    void On_FlyInAnimDone()
    {
        if (GlobalData.Instance.IsOfflineMode)
        {
            OfflineBetButton.SetActiveRecursively(false);
            return;
        }
        else
        {
            OnlineBetButton.SetActiveRecursively(false);
            ChangeTableButton.SetActiveRecursively(false);
        }
    }

    void On_FlyOutAnimDone()
    {
        if (GlobalData.Instance.IsOfflineMode)
        {
            OfflineBetButton.SetActiveRecursively(true);
            return;
        }
        else
        {
            OnlineBetButton.SetActiveRecursively(true);
            ChangeTableButton.SetActiveRecursively(true);
        }
    }

    public void Enable()
    {
        mLastGold = UInt32.MaxValue;
        mInitialized = false;
        GoldBackground.gameObject.SetActiveRecursively(false);
    }
}
