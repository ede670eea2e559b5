/*
 * Fills one room entry's labels from a RoomInfo and keeps its gold limits for callers. Setting
 * RoomAvailable colours the limit label black when true and red when false.
 */
using UnityEngine;

public class RoomItem : MonoBehaviour 
{
    public UILabel MinPayLabel;

    public UILabel MaxPayLabel;

    public UILabel RateLabel;

    public UILabel RoomLimitLabel;

    public UILabel PlayerCountLabel;

    public UIImageButton RoomImgButton;

    bool bRoomAvailable;

    private uint  mRoomMinLimit;
    private uint  mRoomMaxLimit;

    public uint RoomMinLimit
    {
        get { return mRoomMinLimit; }
    }

    public uint RoomMaxLimit
    {
        get { return mRoomMaxLimit; }
    }

    public bool RoomAvailable
    {
        set
        {
            this.bRoomAvailable = value;
            if (bRoomAvailable)
            {
                RoomLimitLabel.color = Color.black;
            }
            else
            {
                RoomLimitLabel.color = Color.red;
            }
        }
        get
        {
            return bRoomAvailable;
        }
    }

    public void SetRoomInfo(RoomInfo info)
    {
        mRoomMinLimit = info.MinGold;
        mRoomMaxLimit = info.MaxGold;
        MinPayLabel.text = info.MinPay.ToString();
        MaxPayLabel.text = info.MaxPay.ToString();
        RateLabel.text = info.Rate.ToString();
        // A MaxGold of 0 means no upper limit, so only the minimum is shown, with a suffix.
        if (info.MaxGold == 0)
        {
            RoomLimitLabel.text = string.Format("{0}以上",FormatNumberInTenThousands(info.MinGold));
        }
        else
        {
            RoomLimitLabel.text = string.Format("{0}-{1}", FormatNumberInTenThousands(info.MinGold), FormatNumberInTenThousands(info.MaxGold));
        }
        PlayerCountLabel.text = string.Format("在线人数:{0}", info.PlayerCount);
    }

    /// <summary>
    /// Above 10000 the number is divided by 10000 with integer truncation and given the
    /// ten-thousand suffix, so 25000 becomes 2 and 10000 itself stays as 10000.
    /// </summary>
    public string FormatNumberInTenThousands(uint number)
    {
        if (number > 10000)
        {
            return string.Format("{0}万", number / 10000);
        }
        else
        {
            return string.Format("{0}", number);
        }
    }
}
