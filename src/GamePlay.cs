/*
 * Runs one game table scene. Awake makes this the singleton and makes sure the audio and avatar
 * managers exist. Enable then builds a LocalServer or an OnlineServer and hooks its events to the
 * Ack_ and Nty_ handlers. Each frame, Update pumps the server and ticks the round countdown, and
 * it fires HUD notices as the time left crosses fixed thresholds. Ack_BeginRound opens betting,
 * loads the lights and rates, and replays the saved stake when auto bet is on. Ack_EndRound closes
 * betting, stores the result for ResultAnimation and the HUD, and saves this round's stake into
 * mAutoSlots for the next replay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so whichever instance woke last is the one returned.
	/// </summary>
	private static GamePlay sInstance = null;
	public static GamePlay Instance
	{
		get {
			return sInstance;
		}
	}
	
	// References for inspector
	public ResultAnim ResultAnimation;
	public UVController[] Lights;
	
	// Prefabs for inspector
	public GameObject AudioManagerPrefab;
	public GameObject AvatarManagerPrefab;
	
	// Audio clips for inspector
	public AudioClip ResultMusic;
	public AudioClip RoundBeginSfx;
	public AudioClip AnimalSfx;
	public AudioClip[] CountdownSfx;

	private struct Character
	{
		public AnimalController Controller;
		public AnimalType Type;
	}
	
	public Color AmbientColor = Color.gray;

	private IServer mServer;
	private PlayerInfo mPlayerInfo;
	private Countdown mCountdown = new Countdown(GameConstants.ROUND_PLAY_TIME);
	public PlayerInfo PlayerInfo
	{
		get {
			return mPlayerInfo;
		}
	}

	/// <summary>
	/// Chip value before the room rate is applied; DoBet multiplies it by mRoomRate.
	/// </summary>
	private int mChip = 10;
	private int mRoomRate = 1;
	public int RoomRate
	{
		get {
			return mRoomRate;
		}
	}
	
	/// <summary>
	/// Sum of mAutoSlots, rebuilt in Ack_EndRound and checked against gold before a replay.
	/// </summary>
	private uint mAutoTotalBet;
	private uint mCurrentTotalBet;
	private bool mAutoBet;

	private uint[] mAutoSlots = new uint[GameConstants.SLOT_COUNT];
	private uint[] mCurrentSlots = new uint[GameConstants.SLOT_COUNT];
	/// <summary>
	/// Stays all zero; ClearBet sends it so the server resets every slot.
	/// </summary>
	private uint[] mEmptySlots = new uint[GameConstants.SLOT_COUNT];

	/// <summary>
	/// Filled from the server in Ack_BeginRound, and both GetRate overloads index into it.
	/// </summary>
	private int[] mRates = new int[GameConstants.SLOT_COUNT];

	private bool mIsBeting = false;
	public bool IsBeting
	{
		get { return mIsBeting; }
	}

	private bool mEnabled = true;
	/// <summary>
	/// Passed to ResultAnimation.Initialize and HUD.Initialize, then overwritten in place by
	/// CopyFrom in Ack_EndRound rather than replaced with a new object.
	/// </summary>
	private TAckMsgEndRound mRoundResult = new TAckMsgEndRound();

    private void Awake()
    {
		sInstance = this;

		// Reset empty slots
		for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
			mEmptySlots[i] = 0;
			
		if (AudioManager.Instance == null)
			Instantiate(AudioManagerPrefab);
		
		if (AvatarManager.Instance == null)
			Instantiate(AvatarManagerPrefab);
			
		AudioManager.Instance.PlayGameMusic();
		
		RenderSettings.ambientLight = AmbientColor;
    }
	
	private void Start()
	{
		
	}

    private void Update()
    {
        if (mEnabled)
        {
			mServer.Update();
			if (mCountdown.Enabled)
			{
				// Storing the time left from before this frame lets each threshold below fire only
				// on the frame it is crossed. For example, going from 15.02 to 14.99 triggers
				// NotifyBet once.
				float previousTimeLeft = mCountdown.TimeLeft;
				
				mCountdown.Update(Time.deltaTime);

				// The timer is still drawn this frame with the final value and is hidden from the
				// next frame through the else branch.
				if (mCountdown.IsReady)
					mCountdown.Enabled = false;
				
				// Update HUD timer
				HUD.Instance.Timer.Show();
				// Rounding up shows 3 for 2.3 seconds left, so the display reads 0 only when the
				// countdown is done.
				HUD.Instance.Timer.SetTime(Mathf.CeilToInt(mCountdown.TimeLeft));
				
				// Play ticks
				if (previousTimeLeft > 3.0f && mCountdown.TimeLeft <= 3.0f)
					AudioManager.Instance.PlaySound(CountdownSfx[UnityEngine.Random.Range(0, CountdownSfx.Length)]);
				
				// 15.0f before the round ends, Notify user to bet;
				if (previousTimeLeft > GameConstants.NOTIFY_BET_TIME && mCountdown.TimeLeft <= GameConstants.NOTIFY_BET_TIME)
					HUD.Instance.NotifyBet();
					
				if (previousTimeLeft > GameConstants.NOTIFY_BEGIN_TIME && mCountdown.TimeLeft <= GameConstants.NOTIFY_BEGIN_TIME)
					HUD.Instance.NotifyEndRound();
			}
			else
			{
				HUD.Instance.Timer.Hide();
			}
        }
    }

    private void OnDestroy()
    {
		if (mServer != null)
		{
          	mServer.Shutdown();
			mServer = null;
		}
    }

	private void OnApplicationQuit()
	{
		if (NetworkManager.Instance != null)
		{
			NetworkManager.DestroyInstance();
		}
	}

	/// <summary>
	/// Offline setup. The local server's events are hooked before RequestAnimalOrders is called, so
	/// a reply raised during that call still reaches Ack_Orders. Gold and room are forced to the
	/// trainee defaults.
	/// </summary>
	private void InitializeLocalMode()
	{
		// Create local player
		mPlayerInfo = new PlayerInfo();

		mCountdown.Enabled = false;

		mIsBeting = false;

		// Create local server
		mServer = new LocalServer();
		mServer.Initialize();
		mServer.OnPayGame += new EventHandler<TAckMsgPayGame>(Ack_PayGame);
        mServer.OnBeginRound += new EventHandler<TAckMsgBeginRound>(Ack_BeginRound);
        mServer.OnEndRound += new EventHandler<TAckMsgEndRound>(Ack_EndRound);
       	mServer.OnAckOrders += new EventHandler<AckAnimalOrdersEventArgs>(Ack_Orders);
		
		// Offline mode always uses rate 1 and use default gold
		mRoomRate = 1;
		mPlayerInfo.SetGold(GameConstants.OFFLINE_MODE_INITIAL_GOLD);
		GlobalData.Instance.Room.Type = RoomType.TRAINEE;
		GlobalData.Instance.SetCurrentRoom(GlobalData.Instance.Room.Type);

		// Animal orders
		ResultAnimation.Initialize(mRoundResult);
		// Request animal orders
		mServer.RequestAnimalOrders();

		// Start HUD
		HUD.Instance.Initialize(mRoundResult);
		HUD.Instance.SetRoomType(RoomType.TRAINEE);
		HUD.Instance.WaitMessagePanel.Hide();
		HUD.Instance.ShowAutoBet(false);
	}

	/// <summary>
	/// Online setup. It takes the shared player info, hooks three more server events for table
	/// login, other players' bets and disconnection, and reads the rate of the current room type.
	/// It shows a last result of 1, 1 until the server's reply replaces it.
	/// </summary>
	private void InitializeOnlineMode()
	{
		// Get player info
		mPlayerInfo = GlobalData.Instance.PlayerInfo;

		mCountdown.Enabled = false;
		mIsBeting = false;

		// Create online server
		mServer = new OnlineServer();
		mServer.Initialize();
		mServer.OnPayGame += new EventHandler<TAckMsgPayGame>(Ack_PayGame);
        mServer.OnBeginRound += new EventHandler<TAckMsgBeginRound>(Ack_BeginRound);
        mServer.OnEndRound += new EventHandler<TAckMsgEndRound>(Ack_EndRound);
       	mServer.OnAckOrders += new EventHandler<AckAnimalOrdersEventArgs>(Ack_Orders);
		mServer.OnNtyPayGame += new EventHandler<TNtyMsgPayGame>(Nty_PayGame);
		mServer.OnAckLoginTable += new EventHandler<TAckMsgLoginTable>(Ack_LoginTable);
		mServer.OnDisconnected += new EventHandler<EventArgs>(On_Disconnected);

		mRoomRate = GlobalData.Instance.GetRoomInfo(GlobalData.Instance.Room.Type).Rate;

		// Animal orders
		ResultAnimation.Initialize(mRoundResult);
		// Request animal orders
		mServer.RequestAnimalOrders();

		// Start HUD
		HUD.Instance.Initialize(mRoundResult);
		HUD.Instance.SetRoomType(GlobalData.Instance.Room.Type);
		ResultAnimation.SetLastResult(1, 1);
		
		HUD.Instance.ShowAutoBet(false);
	}
	
	/// <summary>
	/// Slot numbers start at 1, as slot - 1 shows. A bet is sent only if the player can afford it
	/// and the slot is still under the room's maximum times the rate.
	/// </summary>
	public void DoBet(int slot)
	{
		// Disallow singular bet when auto bet is enabled
		if (mAutoBet)
			return;
		
		// For example, a chip of 10 in a room with rate 20 stakes 200 gold.
		uint betValue = (uint)(mChip * mRoomRate);
		uint maxPay = GlobalData.Instance.Room.MaxPay * (uint)mRoomRate;

		if (betValue <= mPlayerInfo.Gold && mCurrentSlots[slot - 1] < maxPay)
			mServer.PayGame((uint)slot, betValue);
	}

	public void SetChip(int chip)
	{
		mChip = chip;
	}
	
	public void ContinueLastBet()
	{
		// mAutoSlots holds the last round's stake in gold, so it is compared with gold and sent as is.
		if (mAutoTotalBet <= mPlayerInfo.Gold && mAutoTotalBet > 0)
			mServer.PayGame(mAutoSlots);
	}
	
	/// <summary>
	/// Turning auto bet off is always allowed. Because &amp;&amp; binds tighter than ||, turning it
	/// on needs a stake of at least MaxPay × rate that the player can still afford; with MaxPay 200
	/// and rate 1 that means 200 or more.
	/// </summary>
	public void EnableAutoBet(bool enable)
	{
		if (!enable || mCurrentTotalBet >= GlobalData.Instance.Room.MaxPay * mRoomRate
			&& mCurrentTotalBet <= mPlayerInfo.Gold)
		{
			mAutoBet = enable;
			HUD.Instance.EnableAutoBet(enable);
		}
	}
	
	public void ClearBet()
	{
		mServer.PayGame(mEmptySlots);
	}

	/// <summary>
	/// Prepare for next round
	/// </summary>
	public void PrepareNextRound()
	{
		ResultAnimation.PrepareNextRound();
	}
	
	/// <summary>
	/// The layout is color-major and both enums start at 1. For example, color 2 with animal 1
	/// reads index ANIMAL_COUNT.
	/// </summary>
	public int GetRate(AnimalType animal, LightColor color)
	{
		return mRates[((int)color - 1) * (int)AnimalType.ANIMAL_COUNT + ((int)animal - 1)];
	}
	
	public int GetRate(ExtendMode zhx)
	{
		// Reads from offset 11, so an ExtendMode value of 1 reads mRates[12].
		return mRates[11 + (int)zhx];
	}
	
	/// <summary>
	/// The online path logs out of the table, then the room, and does a full reset if either send
	/// fails. It reaches the menu one frame later through QuitJob, while offline mode goes to the
	/// menu at once.
	/// </summary>
	public void QuitGame(bool logout)
	{
		GlobalData.Instance.Reset(logout);
		
		if (!GlobalData.Instance.IsOfflineMode)
		{
			TReqMsgLogoutTable logoutTable = new TReqMsgLogoutTable();
			bool ok = NetworkManager.Instance.SendMessage(logoutTable);
			TReqMsgLogoutRoom logoutRoom = new TReqMsgLogoutRoom();
			// The send is written first, so the room logout is still sent even when the table
			// logout failed.
			ok = NetworkManager.Instance.SendMessage(logoutRoom) && ok;
			if (!ok)
				GlobalData.Instance.Reset(true);

			// Wait a frame before going back to the menu
			StartCoroutine(QuitJob());
		}
		else
		{
			GlobalData.Instance.EnterMenu();
		}
	}
	
	IEnumerator QuitJob()
	{
		yield return 0;
		GlobalData.Instance.EnterMenu();
	}
	
	public void Kickout()
	{
		// Set before the message box so that On_Disconnected shows no second message box.
		GlobalData.Instance.IsKickedOut = true;
		HUD.Instance.MessageBox.Show("您的帐号在其它地方已登录，如果不是您本人操作，请联系我们！", DisconnectionMessageBox_Callback);
	}
	
	public void ChangeTable()
	{
		if (!GlobalData.Instance.IsOfflineMode)
		{
			GlobalData.Instance.ChangeTable = true;
			TReqMsgLogoutTable logoutTable = new TReqMsgLogoutTable();
			NetworkManager.Instance.SendMessage(logoutTable);
			// Passing false keeps Users[0], the local player's entry, while the other seats are
			// cleared.
			GlobalData.Instance.TableInfo.Reset(false);
		}
	}
	
	public void AnimalMoveToCenter()
	{
		AudioManager.Instance.PlaySound(AnimalSfx);
	}

	/// <summary>
	/// Only acts when currently disabled. It activates the object, builds the server for the
	/// current mode, then zeroes all bet and auto-bet state so nothing carries over from a previous
	/// session.
	/// </summary>
	public void Enable()
	{
		if (!mEnabled)
		{
			mEnabled = true;
			
			gameObject.SetActiveRecursively(true);

			if (GlobalData.Instance.IsOfflineMode)
				InitializeLocalMode();
			else
				InitializeOnlineMode();
			
			HUD.Instance.Enable();
			ResultAnimation.Enable();
			
			mAutoBet = false;
			for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
			{
				mAutoSlots[i] = 0;
				mCurrentSlots[i] = 0;
			}
			mCurrentTotalBet = 0;
			mAutoTotalBet = 0;
			
			AudioManager.Instance.PlayGameMusic();
		}
	}
	
	public void Disable()
	{
		if (mEnabled)
		{
			mEnabled = false;
			
			// The server is shut down and released here so that Update, which checks mEnabled,
			// stops pumping it.
			gameObject.SetActiveRecursively(false);
			
			ResultAnimation.Disable();
			if (mServer != null)
			{
				mServer.Shutdown();
				mServer = null;
			}
			
			HUD.Instance.Disable();
		}		
	}

    /// <summary>
    /// The server's reply carries the full slot amounts, so the totals are rebuilt from scratch
    /// rather than added to. The auto-bet button uses the same test as EnableAutoBet.
    /// </summary>
    private void Ack_PayGame(object sender, TAckMsgPayGame args)
    {
        mPlayerInfo.SetGold(args.Gold);
        HUD.Instance.BetPanel.UpdateBetInfo(args);
		
		mCurrentTotalBet = 0;
		for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
		{
			mCurrentSlots[i] = args.Slot[i];
			mCurrentTotalBet += args.Slot[i];
		}
		HUD.Instance.ShowAutoBet(mCurrentTotalBet >= GlobalData.Instance.Room.MaxPay * mRoomRate
			&& mCurrentTotalBet <= mPlayerInfo.Gold);
    }

    private void Nty_PayGame(object sender, TNtyMsgPayGame args)
    {
		HUD.Instance.BetPanel.UpdateBetInfo(args);
    }

    private void Ack_BeginRound(object sender, TAckMsgBeginRound args)
    {
		if (HUD.Instance.WaitMessagePanel.IsVisible)
			HUD.Instance.WaitMessagePanel.Hide();

        mCountdown.Enabled = true;
        mIsBeting = true;
        mCountdown.Restart(args.Timeout);

        mPlayerInfo.SetGold(args.Gold);

        // Set light colors
        for (int i = 0; i < GameConstants.TOTAL_ANIMAL_COUNT; i++)
            Lights[i].SetCurrentUV((int)args.LightArray[i] - 1);

		PrepareNextRound();

        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        	mRates[i] = (int)args.Rate[i];
        
        HUD.Instance.BetPanel.BeginRound(args);
        HUD.Instance.HideResult();
        
        if (!HUD.Instance.WaitMessagePanel.gameObject.active)
        	HUD.Instance.WaitMessagePanel.Hide();

		// Current slots are cleared before ContinueLastBet, so the replayed stake starts from
		// empty slots.
		mCurrentTotalBet = 0;
		for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
			mCurrentSlots[i] = 0;
		
        if (mAutoBet)
        {
        	// Disable auto bet if your gold is not enough
        	if (mAutoTotalBet > mPlayerInfo.Gold)
        	{
        		EnableAutoBet(false);
        		HUD.Instance.ShowAutoBet(false);
        	}
        	else
        		ContinueLastBet();
        }
        else
        	HUD.Instance.ShowAutoBet(false);
        
        AudioManager.Instance.PlayGameMusic();
        AudioManager.Instance.PlaySound(RoundBeginSfx);
    }

    private void Ack_EndRound(object sender, TAckMsgEndRound args)
    {
        mCountdown.Enabled = false;
        mIsBeting = false;

        mRoundResult.CopyFrom(args);
		ResultAnimation.ShowResult();

        HUD.Instance.BetPanel.Hide(true);
        HUD.Instance.ShowZhxAnimation(args.Zhx);
        
		// Only a round with a bet overwrites the saved stake, so after a round with no bet the
		// previous stake is still replayed.
		if (mCurrentTotalBet > 0)
		{
			mAutoTotalBet = 0;
			for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
			{
				// The whole stake in gold is kept, as ContinueLastBet sends it and compares it with gold.
				mAutoSlots[i] = mCurrentSlots[i];
				mAutoTotalBet += mAutoSlots[i];
			}
		}
		
		AudioManager.Instance.PlayMusic(ResultMusic);
    }
    
    /// <summary>
    /// Adds WinGold from the stored round result for the first entry matching this player, and does
    /// nothing when nobody bet.
    /// </summary>
    public void UpdateGold()
    {
		if (mRoundResult.BetUserCount > 0)
		{
			for (int i = 0; i < mRoundResult.BetUserCount; i++)
			{
				if (mRoundResult.Users[i].UserId == mPlayerInfo.UserId)
				{
					mPlayerInfo.AddGold(mRoundResult.Users[i].WinGold);
					break;
				}
			}
		}
    }

    private void Ack_Orders(object sender, AckAnimalOrdersEventArgs args)
	{
        for (int i = 0; i < GameConstants.TOTAL_ANIMAL_COUNT; i++)
            Lights[i].SetCurrentUV((int)args.Colors[i] - 1);
        
        // The pointers from the server place the wheel at its last stop before rendering is turned
        // on.
        ResultAnimation.SetLastResult(args.LightPointer, args.AnimalPointer);
        ResultAnimation.EnableRendering();
    }
    
    private void Ack_LoginTable(object sender, TAckMsgLoginTable args)
    {
		ResultAnimation.EnableRendering();

        for (int i = 0; i < GameConstants.TOTAL_ANIMAL_COUNT; i++)
            Lights[i].SetCurrentUV((int)args.Colors[i] - 1);
        
        ResultAnimation.SetLastResult((int)args.LightPosition, (int)args.AnimalPosition);
        
        // Reset history by server data
        for (int i = 0; i < GameConstants.HISTORY_COUNT; i++)
        {
        	// History entries marked INVALID are skipped, so a short history fills only the
        	// records it has.
        	if (args.stzHistory[i].Mode != RoundMode.INVALID)
				HUD.Instance.History.PushRecord(args.stzHistory[i].Mode,
					args.stzHistory[i].Zhx, args.stzHistory[i].Animal,
					args.stzHistory[i].Color, args.stzHistory[i].Bonus);
        }

		if (!GlobalData.Instance.IsOfflineMode)
			HUD.Instance.PlayerList.RefreshPlayerList();

        // The table waits for the server's timeout before a round begins, so the wait panel counts
        // that down and the bet panel stays hidden.
        HUD.Instance.WaitMessagePanel.Show((int)args.uTimeOut);
        HUD.Instance.BetPanel.Hide(true);

		HUD.Instance.RefreshRoomTableStatus();
    }
    
    private void On_Disconnected(object sender, EventArgs args)
    {
		if (!GlobalData.Instance.IsKickedOut)
		{
			// Notify user of the disconnection
			HUD.Instance.MessageBox.Show("服务器连接已断开!", DisconnectionMessageBox_Callback);
		}
    }
    
	/// <summary>
	/// QuitGame(true) runs first, then the menu is entered directly and the network connection is
	/// dropped if a manager still exists.
	/// </summary>
	private void DisconnectionMessageBox_Callback(MessageBox.Result result)
	{
		// Quit game and go back to login menu
		QuitGame(true);
		GlobalData.Instance.EnterMenu();
		
		// Disconnect from server
		if (NetworkManager.Instance != null)
			NetworkManager.Instance.Disconnect();
	}
}
