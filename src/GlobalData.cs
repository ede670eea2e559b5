/*
 * Process-wide game state reached through a lazily created singleton: the player, table, current
 * room, offline flag, kick and table-change flags, and round start timing. It also drives the
 * switch between menu and game. The switch fades out, swaps the menu and gameplay managers in the
 * fade-out callback, fades back in, then hides the fade screen once that finishes.
 */
using UnityEngine;


public class GlobalData
{
    private static GlobalData sInstance;
    private PlayerInfo mPlayerInfo = new PlayerInfo();

    private bool mIsOfflineMode = true;
    private GameTableInfo mTableInfo = new GameTableInfo();
    /// <summary>
    /// Room presets, ordered so that RoomType values 1 to 4 map onto them, because every lookup
    /// indexes with the enum value minus one.
    /// </summary>
    private RoomInfo[] mRoomInfos = new RoomInfo[] {
        new RoomInfo(RoomType.TRAINEE, 1, 20, 1000, 0, 20000),
        new RoomInfo(RoomType.JUNIOR, 50, 500, 10000, 20000, 100000),
        new RoomInfo(RoomType.MIDLEVEL, 100, 1000, 30000, 100000, 300000),
        new RoomInfo(RoomType.SENIOR, 200, 5000, 80000, 300000, 0xffffffff)
    };
    private RoomInfo mCurrentRoom = new RoomInfo();
    private float mStartWaitTime;
    private float mStartTime;

    private bool mIsKickedOut;
    private bool mChangeTable;
    private bool mLoadingGame;
    private bool mUsingThirdParty;
    private string mCustomerServiceHotline = string.Empty;


    public GlobalData()
    {
    }


    public static GlobalData Instance { get { if (sInstance == null) { sInstance = new GlobalData(); } return sInstance; } }


    public PlayerInfo PlayerInfo { get { return mPlayerInfo; } }


    public bool IsOfflineMode { get { return mIsOfflineMode; } set { mIsOfflineMode = value; } }


    public GameTableInfo TableInfo { get { return mTableInfo; } }

    /// <summary>
    /// The local player is always the first entry of the table's user array.
    /// </summary>
    public GameUserInfo Self { get { return mTableInfo.Users[0]; } }


    public RoomInfo Room { get { return mCurrentRoom; } }


    public float StartTime { get { return mStartTime; } }


    public float StartWaitTime { get { return mStartWaitTime; } }


    public bool IsKickedOut { get { return mIsKickedOut; } set { mIsKickedOut = value; } }


    public bool ChangeTable { get { return mChangeTable; } set { mChangeTable = value; } }


    /// <summary>
    /// Follows the last EnterGame or EnterMenu call, which set the flag before their fade starts,
    /// so it already names the target scene during the transition.
    /// </summary>
    public string LoadingScene { get { return mLoadingGame ? "InGame" : "Menu"; } }


    public bool IsLoadingGame { get { return mLoadingGame; } }


    public bool UsingThirdParty { get { return mUsingThirdParty; } set { mUsingThirdParty = value; } }


    public string CustomerServiceHotline { get { return mCustomerServiceHotline; } set { mCustomerServiceHotline = value; } }


    public void StartGame(float waitTime)
    {
        mStartWaitTime = waitTime;
        // Real time since startup is unaffected by Time.timeScale, so the wait measured from it
        // keeps running while the game is slowed or paused.
        mStartTime = Time.realtimeSinceStartup;
    }

    public RoomInfo GetRoomInfo(RoomType roomType)
    {
        // A value outside 1 to 4 gives an index outside the array and throws.
        return mRoomInfos[(int)(roomType) - 1];
    }

    public void SetCurrentRoom(RoomType roomType)
    {
        if (roomType == RoomType.INVALID)
        {
            mCurrentRoom.Reset();
        }
        else
        {
            // Copies into the existing current-room object, so references already taken from Room
            // stay valid and see the new values.
            mCurrentRoom.CopyFrom(mRoomInfos[(int)(roomType) - 1]);
        }
    }

    /// <summary>
    /// Reset user data, table info and cache
    /// </summary>
    /// <param name="clearSelf">Clear user data if true</param>
    public void Reset(bool clearSelf)
    {
        if (clearSelf)
        {
            mPlayerInfo.Reset();
        }
        mTableInfo.Reset(clearSelf);
        mCurrentRoom.Reset();
    }

    public void EnterGame()
    {
        mLoadingGame = true;
        FadeScreen.Instance.FadeOut(0.5f, FadeToGame);
    }

    private void FadeToGame()
    {
        MenuManager.Instance.Disable();
        GamePlay.Instance.Enable();
        FadeScreen.Instance.FadeIn(0.5f, EndFade);
    }

    private void FadeToMenu()
    {
        MenuManager.Instance.Enable();
        GamePlay.Instance.Disable();
        FadeScreen.Instance.FadeIn(0.5f, EndFade);
    }

    private void EndFade()
    {
        FadeScreen.Instance.Hide();
    }

    public void EnterMenu()
    {
        mLoadingGame = false;
        FadeScreen.Instance.FadeOut(0.5f, FadeToMenu);
    }
}
