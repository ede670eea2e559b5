/// <summary>
/// Holds the signed-in player's identity and game statistics as plain in-memory fields. UserId,
/// Account and Password can only be set together through SetUserInfo, while most other values have
/// public setters. Gold can also be replaced with SetGold or raised with AddGold. IsLoggedIn
/// depends only on Account being non-empty, not on UserId. Reset returns every field to the zero or
/// empty value it starts with.
/// </summary>
public class PlayerInfo
{
    private string	mAccount = string.Empty;
    private string  mNickname = string.Empty;
    private string  mPassword = string.Empty;
    private int mLevel = 0;

    private uint mUserId = 0;
    private uint mGold = 0;
    private uint mMoney = 0;
    private uint mReward = 0;
    private uint mWinCount = 0;
    private uint mLostCount = 0;
    private uint mTierCount = 0;
    private uint mMaxWin = 0;
    private uint mPendExp = 0;
    private uint mLevelExp = 0;

    private byte mVip;
    private byte mSex;
    private byte mAvatar;

    public uint UserId
    {
    	get { return mUserId;  }
    }

    public byte Avatar
    {
        get { return mAvatar; }
        set { mAvatar = value; }
    }

    public byte Sex
    {
        get { return mSex; }
        set { mSex = value;  }
    }

    public uint Gold
    {
        get { return mGold; }
        set { mGold = value; }
    }

    public uint Money
    {
        get { return mMoney; }
        set { mMoney = value; }
    }

    public uint Reward
    {
        get { return mReward; }
        set { mReward = value; }
    }

    public uint WinCount
    {
        get { return mWinCount; }
        set { mWinCount = value; }
    }

    public uint LostCount
    {
        get { return mLostCount; }
        set { mLostCount = value; }
    }

    public uint TierCount
    {
        get { return mTierCount; }
        set { mTierCount = value; }
    }

    public uint PendExp
    {
        get { return mPendExp; }
        set { mPendExp = value; }
    }

    public uint LevelExp
    {
        get { return mLevelExp; }
        set { mLevelExp = value; }
    }

    public int Level
    {
        get { return mLevel; }
        set { mLevel = value; }
    }

    public string Account
    {
        get { return mAccount; }
    }

    public string Password
    {
        get { return mPassword; }
    }

    public string Nickname
    {
        get { return mNickname; }
        set { mNickname = value; }
    }

    /// <summary>
    /// WinOnce is the public name for mMaxWin.
    /// </summary>
    public uint WinOnce
    {
        get { return mMaxWin; }
        set { mMaxWin = value; }
    }

    /// <summary>
    /// The addition is unchecked by default, so it wraps past uint.MaxValue. For example,
    /// 4294967295 plus 2 leaves 1.
    /// </summary>
    public void AddGold(uint gold)
    {
        mGold += gold;
    }
    public void SetGold(uint gold)
    {
        mGold = gold;
    }

    /// <summary>
    /// The only setter for these three fields. An empty account leaves IsLoggedIn false even when
    /// the id is nonzero.
    /// </summary>
    public void SetUserInfo(uint id, string account, string password)
    {
        mUserId = id;
        mAccount = account;
        mPassword = password;
    }

    public bool IsLoggedIn
    {
        get { return !string.IsNullOrEmpty(mAccount); }
    }

    public void Reset()
    {
        mUserId = 0;
        mAccount = string.Empty;
        mNickname = string.Empty;
        mPassword = string.Empty;

        mLevel = 0;
        mUserId = 0;
        mGold = 0;
        mMoney = 0;
        mReward = 0;
        mWinCount = 0;
        mLostCount = 0;
        mTierCount = 0;
        mMaxWin = 0;
        mPendExp = 0;
        mLevelExp = 0;
        mVip = 0;
        mSex = 0;
        mAvatar = 0;
    }
}
