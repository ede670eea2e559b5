/// <summary>
/// Mutable record of one player's identity, balances, win and loss tallies, experience and seat.
/// Reset returns it to the empty state, in which a user id of zero marks no player. The two
/// CopyFrom overloads fill it either from a server user-info reply or from another record of the
/// same kind. Neither overload touches the account name or the seat.
/// </summary>
public class GameUserInfo
{
    private int mLevel;
    private uint mUserId;
    private uint mGold;
    private uint mMoney;
    private uint mReward;
    private uint mWinCount;
    private uint mLostCount;
    private uint mTierCount;
    private uint mWinOnce;
    private uint mPendExp;
    private uint mLevelExp;
    private byte mVip;
    private byte mSex;
    private byte mAvatar;
    /// <summary>
    /// Seat index at the table; Reset puts it back to zero and neither CopyFrom overload writes it.
    /// </summary>
    private ushort mChairId;
    private string mAccount = string.Empty;
    private string mNickname = string.Empty;


    public GameUserInfo()
    {
    }


    public uint UserId { get { return mUserId; } set { mUserId = value; } }


    public uint Gold { get { return mGold; } set { mGold = value; } }


    public uint Money { get { return mMoney; } set { mMoney = value; } }


    public uint Reward { get { return mReward; } set { mReward = value; } }


    public uint WinCount { get { return mWinCount; } set { mWinCount = value; } }


    public uint LostCount { get { return mLostCount; } set { mLostCount = value; } }


    public uint TierCount { get { return mTierCount; } set { mTierCount = value; } }


    public uint WinOnce { get { return mWinOnce; } set { mWinOnce = value; } }


    public uint PendExp { get { return mPendExp; } set { mPendExp = value; } }


    public uint LevelExp { get { return mLevelExp; } set { mLevelExp = value; } }


    public int Level { get { return mLevel; } set { mLevel = value; } }


    public string Account { get { return mAccount; } set { mAccount = value; } }


    public string Nickname { get { return mNickname; } set { mNickname = value; } }


    public ushort ChairId { get { return mChairId; } set { mChairId = value; } }


    /// <summary>
    /// A user id of zero means no player, and Reset sets exactly that, so a reset record reports
    /// empty.
    /// </summary>
    public bool IsEmpty { get { return (mUserId == 0); } }


    public byte Avatar { get { return mAvatar; } set { mAvatar = value; } }


    public byte Sex { get { return mSex; } set { mSex = value; } }


    /// <summary>
    /// Clears every field, setting strings to empty rather than null, so a freshly reset record
    /// holds no null strings.
    /// </summary>
    public void Reset()
    {
        mUserId = 0;

        mAccount = string.Empty;
        mNickname = string.Empty;
        mLevel = 0;
        mGold = 0;
        mMoney = 0;
        mReward = 0;
        mWinCount = 0;
        mLostCount = 0;
        mTierCount = 0;
        mWinOnce = 0;
        mPendExp = 0;
        mLevelExp = 0;
        mChairId = 0;
        mAvatar = 0;
        mSex = 0;
    }

    /// <summary>
    /// Overwrites identity, balances, counters and experience from the reply. Account and ChairId
    /// keep their old values, so a caller that needs them must assign them separately.
    /// </summary>
    public void CopyFrom(TAckMsgGetUserInfo userInfo)
    {
        mUserId = userInfo.UserId;
        mNickname = userInfo.NickName;
        mLevel = userInfo.Level;
        mGold = userInfo.Gold;
        mMoney = userInfo.Money;
        mReward = userInfo.Reward;
        mWinCount = userInfo.WinCount;
        mLostCount = userInfo.LostCount;
        mTierCount = userInfo.TierCount;
        mWinOnce = userInfo.WinOnce;
        mPendExp = userInfo.PendExp;
        mLevelExp = userInfo.LevelExp;
        mAvatar = userInfo.Sex;
        mSex = userInfo.Sex;
    }

    /// <summary>
    /// Copies the same set of fields as the reply overload and again leaves Account and ChairId
    /// unchanged. A null argument throws on the first property read.
    /// </summary>
    public void CopyFrom(GameUserInfo userInfo)
    {
        mUserId = userInfo.UserId;
        mNickname = userInfo.Nickname;
        mLevel = userInfo.Level;
        mGold = userInfo.Gold;
        mMoney = userInfo.Money;
        mReward = userInfo.Reward;
        mWinCount = userInfo.WinCount;
        mLostCount = userInfo.LostCount;
        mTierCount = userInfo.TierCount;
        mWinOnce = userInfo.WinOnce;
        mPendExp = userInfo.PendExp;
        mLevelExp = userInfo.LevelExp;
        mAvatar = userInfo.Sex;
        mSex = userInfo.Sex;
    }
}
