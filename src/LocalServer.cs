/*
 * Runs the betting game locally with no network connection, raising the same round events through
 * the IServer interface. Update advances timers by Time.deltaTime and alternates between a play
 * phase that accepts bets and a wait phase. PrepareNextRound draws a precomputed wheel table that
 * sets light colors and slot ratios. PayGame moves gold into slots, and the end of play draws
 * mode, extend result, winning animal and light, then pays out. Event argument objects are reused
 * and cleared for each event, so handlers must copy any data they keep.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class LocalServer : IServer
{
    private uint mTotalBet;
    private State mState;
    /// <summary>
    /// Slots 0-11 form a grid of four animals per light color, indexed (color-1)*4 + (animal-1) as
    /// in GetSlotWin. Slots 12-14 pay on the extend result. Because these are structs in an array,
    /// elements are edited in place.
    /// </summary>
    private Slot[] mSlots = new Slot[GameConstants.SLOT_COUNT];
    private Animals[] mAnimals = new Animals[GameConstants.TOTAL_ANIMAL_COUNT];
    private GroupInfo[] mOrderGroups = new GroupInfo[4];
    private SectionalRandom mRandom = new SectionalRandom();
    private uint mMoney;
    private uint mReward;
    /// <summary>
    /// Zero-based winning positions from the last end of play; they are always reported one-based.
    /// </summary>
    private int mAnimalPointer;
    private int mLightPointer;
    private TAckMsgPayGame mAckPayGameEventArgs = new TAckMsgPayGame();
    private TAckMsgBeginRound mAckBeginRoundEventArgs = new TAckMsgBeginRound();
    private TAckMsgEndRound mNtyEndRoundEventArgs = new TAckMsgEndRound();
    private AckAnimalOrdersEventArgs mAckAnimalOrdersEventArgs = new AckAnimalOrdersEventArgs();
    private Countdown mPlayCountdown = new Countdown(GameConstants.ROUND_PLAY_TIME);
    /// <summary>
    /// Its 30-second length is replaced by the wait time passed to Restart at each end of play.
    /// </summary>
    private Countdown mWaitCountdown = new Countdown(30.0f);


    public event EventHandler<TAckMsgPayGame> OnPayGame;
    public event EventHandler<TAckMsgBeginRound> OnBeginRound;
    public event EventHandler<TAckMsgEndRound> OnEndRound;
    public event EventHandler<AckAnimalOrdersEventArgs> OnAckOrders;
    public event EventHandler<TNtyMsgPayGame> OnNtyPayGame;
    public event EventHandler<TAckMsgLoginTable> OnAckLoginTable;
    public event EventHandler<EventArgs> OnDisconnected;


    /// <summary>
    /// mStartTimer is declared further down, but as a field initializer it is already set when this
    /// body runs.
    /// </summary>
    public LocalServer()
    {
        for (int i = 0; i < mOrderGroups.Length; ++i)
        {
            mOrderGroups[i].Colors = new LightColor[9];
        }

        // These extend ratios, like all others, are overwritten by the wheel table at the first
        // PrepareNextRound.
        mSlots[12].Ratio = 2;
        mSlots[13].Ratio = 7;
        mSlots[14].Ratio = 2;

        InitialOrders();

        // The first round only starts after this short start delay elapses in Update; no bets
        // are taken until then.
        mStartTimer.Enabled = true;
        mState = State.WAIT_ROUND;
    }


    public bool IsOnline
    {
        get
        {
            return false;
        }
    }


	public void Initialize()
    {
    }


    public void Shutdown()
    {
    }


    public void PayGame(uint slot, uint score)
    {
        // Accepted only during play and only when the stake is covered; otherwise nothing changes
        // and no event fires. The slot number is one-based, so slot 1 adds to mSlots[0].
        if (mState == State.PLAY_ROUND && mGold >= score)
        {
            mSlots[slot - 1].TotalScore += score;
            mGold -= score;

            mAckPayGameEventArgs.Clear();
            mAckPayGameEventArgs.Gold = mGold;
            mAckPayGameEventArgs.Money = mMoney;
            mAckPayGameEventArgs.Reward = mReward;
            for (int i = 0; i < mSlots.Length; ++i)
            {
                mAckPayGameEventArgs.Slot[i] = mSlots[i].TotalScore;
                // Total receives the same per-slot figure as Slot, as only this player's bets are
                // tracked here.
                mAckPayGameEventArgs.Total[i] = mSlots[i].TotalScore;
            }
            // Running total for the round. PrepareNextRound zeroes it, and the end of play uses it
            // to decide whether any bet was placed.
            mTotalBet += score;

            if (OnPayGame != null)
            {
                OnPayGame(this, mAckPayGameEventArgs);
            }
        }
    }

    /// <summary>
    /// Replaces every slot's bet at once instead of adding to it. A call outside play, or an array
    /// whose length is not SLOT_COUNT, is ignored.
    /// </summary>
    public void PayGame(uint[] slots)
    {
        if (mState == State.PLAY_ROUND && slots.Length == GameConstants.SLOT_COUNT)
        {
            uint totalCost = 0;
            uint oldTotal = 0;
            for (int i = 0; i < slots.Length; ++i)
            {
                totalCost += slots[i];
                oldTotal += mSlots[i].TotalScore;
            }

            // The old stakes are refunded first, so they count towards the new total.
            if (totalCost <= mGold + oldTotal)
            {
                // Example: gold 100 with 30 already staked and a new total of 120 passes the check
                // (120 <= 130) and leaves gold at 100 + 30 - 120 = 10.
                mGold = mGold + oldTotal - totalCost;
                for (int i = 0; i < mSlots.Length; ++i)
                {
                    mSlots[i].TotalScore = slots[i];
                }

                mAckPayGameEventArgs.Clear();
                mAckPayGameEventArgs.Gold = mGold;
                mAckPayGameEventArgs.Money = mMoney;
                mAckPayGameEventArgs.Reward = mReward;
                for (int i = 0; i < mSlots.Length; ++i)
                {
                    mAckPayGameEventArgs.Slot[i] = mSlots[i].TotalScore;
                    mAckPayGameEventArgs.Total[i] = mSlots[i].TotalScore;
                }
                // Assigned rather than added, because the new array replaces all earlier bets of
                // the round.
                mTotalBet = totalCost;

                if (OnPayGame != null)
                {
                    OnPayGame(this, mAckPayGameEventArgs);
                }
            }
        }
    }

    public void RequestAnimalOrders()
    {
        mAckAnimalOrdersEventArgs.Clear();
        for (int i = 0; i < mAnimals.Length; ++i)
        {
            mAckAnimalOrdersEventArgs.Animals[i] = mAnimals[i].Type;
            mAckAnimalOrdersEventArgs.Colors[i] = mAnimals[i].Color;
        }
        // Positions are sent one-based, so mAnimalPointer 0 is reported as 1.
        mAckAnimalOrdersEventArgs.AnimalPointer = mAnimalPointer + 1;
        mAckAnimalOrdersEventArgs.LightPointer = mLightPointer + 1;
        if (OnAckOrders != null)
        {
            OnAckOrders(this, mAckAnimalOrdersEventArgs);
        }
    }


    public void Update()
    {
        // No round logic runs until the start delay expires. At that point the first round begins
        // exactly as it would when a wait phase ends.
        if (mStartTimer.Enabled)
        {
            mStartTimer.Update(Time.deltaTime);
            if (mStartTimer.IsReady)
            {
                mState = State.PLAY_ROUND;
                PrepareNextRound();
                mPlayCountdown.Restart();
                mStartTimer.Enabled = false;
            }
        }
        else
        {
            // Default wait after a round; only SPECIAL_5 lengthens it below.
            float waitTime = GameConstants.ROUND_WAIT_TIME;
            switch (mState)
            {
                case State.PLAY_ROUND:
                    mPlayCountdown.Update(Time.deltaTime);
                    if (mPlayCountdown.IsReady)
                    {
                        mNtyEndRoundEventArgs.Clear();
                        // For a test
                        mNtyEndRoundEventArgs.BetUserCount = 1;
                        // Picks one entry of the mode array; 27 of its 30 entries are NORMAL, and
                        // SPECIAL_3, SPECIAL_4 and SPECIAL_5 appear once each.
                        mNtyEndRoundEventArgs.Mode = mEnabledRoundModes[mRandom.Next(mEnabledRoundModes.Length)];
                        mNtyEndRoundEventArgs.Zhx = GetZhx();
                        mAnimalPointer = GetAnimalPointer();
                        // The light position is drawn separately from the animal position, so the
                        // winning color comes from a different spot than the winning animal.
                        mLightPointer = mRandom.Next(mAnimals.Length);
                        mNtyEndRoundEventArgs.Animal[0] = mAnimals[mAnimalPointer].Type;
                        mNtyEndRoundEventArgs.Colors[0] = mAnimals[mLightPointer].Color;
                        mNtyEndRoundEventArgs.LightPosition[0] = (byte)(mLightPointer + 1);
                        mNtyEndRoundEventArgs.AnimalPosition[0] = (byte)(mAnimalPointer + 1);
                        // Counts as one bettor only if PayGame took gold this round.
                        mNtyEndRoundEventArgs.BetUserCount = (ushort)(mTotalBet > 0 ? 1 : 0);
                        if (mNtyEndRoundEventArgs.BetUserCount > 0)
                        {
                            mNtyEndRoundEventArgs.Users[0].UserId = 0;
                            uint totalBet = 0;
                            for (int i = 0; i < GameConstants.SLOT_COUNT; ++i)
                            {
                                totalBet += mSlots[i].TotalScore;
                            }
                            mNtyEndRoundEventArgs.Users[0].PayGold = totalBet;
                            // Maps the extend result onto slots 12-14, so an ExtendMode value of 1
                            // gives slot 12. The extend payout is set here, and the mode cases add
                            // to it.
                            int zhx = (int)mNtyEndRoundEventArgs.Zhx + 11;
                            mNtyEndRoundEventArgs.Users[0].WinGold = mSlots[zhx].TotalScore * mSlots[zhx].Ratio;
                        }
                        switch (mNtyEndRoundEventArgs.Mode)
                        {
                            case RoundMode.NORMAL:
                                if (mNtyEndRoundEventArgs.BetUserCount > 0)
                                {
                                    // Pays the single slot matching the winning animal and the
                                    // light's color, then credits the whole WinGold, extend payout
                                    // included.
                                    mNtyEndRoundEventArgs.Users[0].WinGold += GetSlotWin(mAnimals[mAnimalPointer].Type, mAnimals[mLightPointer].Color);
                                    mGold += mNtyEndRoundEventArgs.Users[0].WinGold;
                                }
                                Debug.Log(string.Format("Win:{0}[{1}]  - {2}", mNtyEndRoundEventArgs.Animal[0], mNtyEndRoundEventArgs.Colors[0], mNtyEndRoundEventArgs.Zhx));
                                break;
                            case RoundMode.SPECIAL_1:
                                break;
                            case RoundMode.SPECIAL_2:
                                break;
                            case RoundMode.SPECIAL_3:
                                if (mNtyEndRoundEventArgs.BetUserCount > 0)
                                {
                                    // Pays the winning animal in every color, with colors numbered
                                    // from 1.
                                    for (int i = 0; i < GameConstants.COLOR_COUNT; ++i)
                                    {
                                        mNtyEndRoundEventArgs.Users[0].WinGold += GetSlotWin(mAnimals[mAnimalPointer].Type, (LightColor)(i + 1));
                                    }
                                    mGold += mNtyEndRoundEventArgs.Users[0].WinGold;
                                }
                                break;
                            case RoundMode.SPECIAL_4:
                                if (mNtyEndRoundEventArgs.BetUserCount > 0)
                                {
                                    // Pays every animal in the light's color.
                                    for (int i = 0; i < (int)AnimalType.ANIMAL_COUNT; ++i)
                                    {
                                        mNtyEndRoundEventArgs.Users[0].WinGold += GetSlotWin((AnimalType)(i + 1), mAnimals[mLightPointer].Color);
                                    }
                                    mGold += mNtyEndRoundEventArgs.Users[0].WinGold;
                                }
                                break;
                            case RoundMode.SPECIAL_5:
                                // Draws the number of extra spins. Each spin writes its result one
                                // entry further on, starting at index 1 after the main result at
                                // index 0.
                                int bonus = mRandom.Next(1, 5);
                                for (int i = 0; i < bonus; ++i)
                                {
                                    mAnimalPointer = GetAnimalPointer();
                                    mLightPointer = mRandom.Next(mAnimals.Length);
                                    mNtyEndRoundEventArgs.Animal[i + 1] = mAnimals[mAnimalPointer].Type;
                                    mNtyEndRoundEventArgs.Colors[i + 1] = mAnimals[mLightPointer].Color;
                                    mNtyEndRoundEventArgs.LightPosition[i + 1] = (byte)(mLightPointer + 1);
                                    mNtyEndRoundEventArgs.AnimalPosition[i + 1] = (byte)(mAnimalPointer + 1);
                                    mNtyEndRoundEventArgs.Users[0].WinGold += GetSlotWin(mAnimals[mAnimalPointer].Type, mAnimals[mLightPointer].Color);
                                }
                                mGold += mNtyEndRoundEventArgs.Users[0].WinGold;
                                // The wait grows by 13 per draw plus 10; for example, bonus 2
                                // gives 13 * 3 + 10 = 49.
                                waitTime = (13 * (bonus + 1) + 10);
                                // Counts the main result together with the extra draws.
                                mNtyEndRoundEventArgs.Bonus = (uint)(bonus + 1);
                                break;
                        }
                        if (OnEndRound != null)
                        {
                            OnEndRound(this, mNtyEndRoundEventArgs);
                        }
                        mState = State.WAIT_ROUND;
                        // Restarts with this mode's wait time; the next play phase starts when it
                        // runs out.
                        mWaitCountdown.Restart(waitTime);
                        Debug.Log(string.Format("Mode:{0}", mNtyEndRoundEventArgs.Mode));
                    }
                    break;
                case State.WAIT_ROUND:
                    mWaitCountdown.Update(Time.deltaTime);
                    if (mWaitCountdown.IsReady)
                    {
                        mState = State.PLAY_ROUND;
                        PrepareNextRound();
                        mPlayCountdown.Restart();
                    }
                    break;
            }
        }
    }

    private void InitialOrders()
    {
        // Fixed wheel order of animal types; PrepareNextRound later changes only the colors, never
        // these types.
        for (int i = 0; i < mAnimals.Length; ++i)
        {
            mAnimals[i].Type = GameConstants.ANIMAL_ORDERS[i];
        }
        for (int i = 0; i < mAnimals.Length; ++i)
        {
            // These starting colors and the ratios below are random and last only until the first
            // PrepareNextRound replaces them.
            mAnimals[i].Color = (LightColor)(1 + mRandom.Next(GameConstants.COLOR_COUNT));
        }
        for (int color = 0; color < GameConstants.COLOR_COUNT; ++color)
        {
            for (int animal = 0; animal < (int)AnimalType.ANIMAL_COUNT; ++animal)
            {
                // Color-major slot index: color row 1 and animal column 2 give slot ANIMAL_COUNT +
                // 2.
                int slot = color * (int)AnimalType.ANIMAL_COUNT + animal;
                mSlots[slot].Ratio = (uint)mRandom.Next(GameConstants.RATIO_RANGE[animal].Min, GameConstants.RATIO_RANGE[animal].Max);
                mSlots[slot].TotalScore = 0;
            }
        }
    }


    /// <summary>
    /// Rates indexed by rate set, rate row and animal column. In every set, row 0 pays at least as
    /// much as row 2 in each column.
    /// </summary>
    private static uint[,,] AnimalTable = new uint[,,]
    {
        {{8, 13, 23, 46}, { 7, 11, 20, 40}, { 4,  7, 12, 25}},
        {{8, 11, 20, 35}, { 6, 10, 17, 31}, { 5,  8, 14, 28}},
        {{7, 11, 20, 40}, { 6, 10, 17, 35}, { 5,  8, 15, 31}},
    };
    /// <summary>
    /// Light counts per color, one row per color pattern. Every row sums to 24, which fills uzColor
    /// entries 0 to 23.
    /// </summary>
    private static uint[,] ColorTable = new uint[,]
    {
        {4, 8, 12}, {5, 8, 11}, {6, 7, 11}, {6, 8, 10},
    };
    
    enum State : int
    {
        PLAY_ROUND,
        WAIT_ROUND
    };
    
    class TWheelTable
    {
        /// <summary>
        /// Rates for all slots: 0-11 come from AnimalTable, and 12-14 are fixed at 2, 8 and 2.
        /// </summary>
        public uint[] uzRate = new uint[GameConstants.SLOT_COUNT];
        public LightColor[] uzColor = new LightColor[GameConstants.TOTAL_ANIMAL_COUNT];
        public AnimalType[] uzAnimal = new AnimalType[GameConstants.TOTAL_ANIMAL_COUNT];
    };

    private struct Animals
    {
        public AnimalType Type;
        public LightColor Color;
    }

    private struct GroupInfo
    {
        public AnimalType Type;
        public int Count;
        public LightColor[] Colors;
    }

    private struct Slot
    {
        public uint TotalScore;
        public uint Ratio;
    }

    
    /// <summary>
    /// Pool of wheel tables drawn without replacement; Start refills it once it is empty.
    /// </summary>
    List<TWheelTable> m_vecWheelTable = new List<TWheelTable>(128);
    /// <summary>
    /// Pool of extend results drawn without replacement; GetZhx refills it once it is empty.
    /// </summary>
    List<ExtendMode> m_vecZhxBox = new List<ExtendMode>();
    RoundMode[] mEnabledRoundModes = new RoundMode[] {
        RoundMode.NORMAL,  // 0
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.SPECIAL_3,
        RoundMode.SPECIAL_4,
        RoundMode.SPECIAL_5, // 6
        RoundMode.NORMAL, // 7
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL, // 10
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL, // 15
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL, // 20
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL, // 25 
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL,
        RoundMode.NORMAL
    };

    private uint mGold = GameConstants.OFFLINE_MODE_INITIAL_GOLD;
    private Countdown mStartTimer = new Countdown(2.0f);

    /// <summary>
    /// Fills the wheel-table pool only when it is empty, so PrepareNextRound can call it every
    /// round. The three position loops visit the 6 orderings of rate rows 0-2. Each ordering is
    /// paired with all 4 color patterns and 3 rate sets, giving 6 * 4 * 3 = 72 tables per refill.
    /// </summary>
    private void Start()
    {
	    int[] uzAnimalPos = new int[3];
        
	    if (m_vecWheelTable.Count == 0)
	    {
		    m_vecWheelTable.Capacity = 128;
		    
		    // 全配置パターン######################################################
		    for (int uzLionPos = 0; uzLionPos < 3; uzLionPos ++) {
			    for (int uzPandaPos = 0; uzPandaPos < 3; uzPandaPos ++) {
				    if (uzPandaPos == uzLionPos) continue;
				    
				    for (int uzMonkeyPos = 0; uzMonkeyPos < 3; uzMonkeyPos ++) {
					    if (uzMonkeyPos == uzPandaPos || uzMonkeyPos == uzLionPos) continue;
					    
					    uzAnimalPos[0] = uzLionPos;
					    uzAnimalPos[1] = uzPandaPos;
					    uzAnimalPos[2] = uzMonkeyPos;
					    
					    // 毎回配色を変える
					    for (int uzCP = 0; uzCP < 4; uzCP ++) {
						    for (int uzCP2 = 0; uzCP2 < 3; uzCP2 ++) {
							    
							    // バッファ作成
							    TWheelTable rpTBuf = new TWheelTable();
							    
							    rpTBuf.uzAnimal[ 0] = AnimalType.LION;
							    rpTBuf.uzAnimal[ 1] = AnimalType.RABBIT;
							    rpTBuf.uzAnimal[ 2] = AnimalType.MONKEY;
							    rpTBuf.uzAnimal[ 3] = AnimalType.RABBIT;
							    rpTBuf.uzAnimal[ 4] = AnimalType.PANDA;
							    rpTBuf.uzAnimal[ 5] = AnimalType.RABBIT;
							    rpTBuf.uzAnimal[ 6] = AnimalType.MONKEY;
							    rpTBuf.uzAnimal[ 7] = AnimalType.LION;
							    rpTBuf.uzAnimal[ 8] = AnimalType.PANDA;
							    rpTBuf.uzAnimal[ 9] = AnimalType.MONKEY;
							    rpTBuf.uzAnimal[10] = AnimalType.RABBIT;
							    rpTBuf.uzAnimal[11] = AnimalType.MONKEY;
							    rpTBuf.uzAnimal[12] = AnimalType.LION;
							    rpTBuf.uzAnimal[13] = AnimalType.RABBIT;
							    rpTBuf.uzAnimal[14] = AnimalType.MONKEY;
							    rpTBuf.uzAnimal[15] = AnimalType.RABBIT;
							    rpTBuf.uzAnimal[16] = AnimalType.PANDA;
							    rpTBuf.uzAnimal[17] = AnimalType.RABBIT;
							    rpTBuf.uzAnimal[18] = AnimalType.MONKEY;
							    rpTBuf.uzAnimal[19] = AnimalType.LION;
							    rpTBuf.uzAnimal[20] = AnimalType.PANDA;
							    rpTBuf.uzAnimal[21] = AnimalType.RABBIT;
							    rpTBuf.uzAnimal[22] = AnimalType.MONKEY;
							    rpTBuf.uzAnimal[23] = AnimalType.RABBIT;
							    
							    // 倍率セット
							    uint uzR = 0;
							    for (uzR = 0; uzR < 3; uzR ++) {
								    for (int uzA = 0; uzA < 4; uzA ++) {
									    var uzPos = uzR * 4 + uzA;
									    // Color row uzR takes rate row uzAnimalPos[uzR], and the
									    // same entry picks its light count below, so a color's
									    // payout and its number of lights move together. For
									    // example, with uzAnimalPos {2,0,1}, red gets rate row 2
									    // and its light count from column 2.
									    rpTBuf.uzRate[uzPos] = AnimalTable[uzCP2, uzAnimalPos[uzR], uzA];
								    }
							    }
							    rpTBuf.uzRate[12] = 2;
							    rpTBuf.uzRate[13] = 8;
							    rpTBuf.uzRate[14] = 2;
							    
							    // 配色セット
							    // リセット
							    uzR = 0;
							    
							    // 赤
							    uint uzC = ColorTable[uzCP, uzAnimalPos[0]];
							    // Red, then green, then yellow fill uzColor contiguously; Fetch
							    // scatters them later.
							    for (uint uzR1 = 0; uzR1 < uzC; uzR1 ++) {
								    rpTBuf.uzColor[uzR ++] = LightColor.RED;
							    }
							    
							    // 緑
							    uzC = ColorTable[uzCP, uzAnimalPos[1]];
							    for (uint uzR1 = 0; uzR1 < uzC; uzR1 ++) {
								    rpTBuf.uzColor[uzR ++] = LightColor.GREEN;
							    }
							    
							    // 黄
							    uzC = ColorTable[uzCP, uzAnimalPos[2]];
							    for (uint uzR1 = 0; uzR1 < uzC; uzR1 ++) {
								    rpTBuf.uzColor[uzR ++] = LightColor.YELLOW;
							    }
							    
							    m_vecWheelTable.Add(rpTBuf);
						    }
					    }
				    }
			    }
		    }
	    }
    }
    
    /// <summary>
    /// Removes a random table from the pool, so each of the 72 is used once before Start refills
    /// it. It then swaps each color entry with a random position, which keeps the count per color
    /// and changes only where the colors sit.
    /// </summary>
    private TWheelTable Fetch()
    {
	    // ランダムでひとつ取出し
        int iPt = mRandom.Next(m_vecWheelTable.Count);
	    TWheelTable rpWT = m_vecWheelTable[iPt];
	    
	    // 取出したテーブルは削除
	    m_vecWheelTable.RemoveAt(iPt);
	    
	    // シャッフル
	    for (int i = 0; i < GameConstants.TOTAL_ANIMAL_COUNT; ++i) {
		    int iNPt = mRandom.Next(GameConstants.TOTAL_ANIMAL_COUNT);
		    LightColor eTemp = rpWT.uzColor[i];
		    rpWT.uzColor[i] = rpWT.uzColor[iNPt];
            rpWT.uzColor[iNPt] = eTemp;
	    }
	    
	    return rpWT;
    }

    private ExtendMode GetZhx()
    {
        ExtendMode uzZhx = ExtendMode.INVALID;
        int uzC = 0;

        // A refill holds 46 * 4 = 184 ZHUANG and XIAN entries, 92 of each, plus 16 HE. Every 200
        // draws therefore yield exactly those counts.
        if (m_vecZhxBox.Count == 0) {
            m_vecZhxBox.Clear();
            for (uzC = 0; uzC < 46; ++ uzC) {
                m_vecZhxBox.Add(ExtendMode.ZHUANG);
                m_vecZhxBox.Add(ExtendMode.XIAN);
                m_vecZhxBox.Add(ExtendMode.ZHUANG);
                m_vecZhxBox.Add(ExtendMode.XIAN);
            }
            
            for (uzC = 0; uzC < 8; ++ uzC) {
                m_vecZhxBox.Add(ExtendMode.HE);
                 m_vecZhxBox.Add(ExtendMode.HE);
            }
            
            // シャッフル
            for (int size = m_vecZhxBox.Count, i = 0; i < size; ++ i) {
                int re = mRandom.Next(size);
                ExtendMode tmp = m_vecZhxBox[i];
                m_vecZhxBox[i] = m_vecZhxBox[re];
                m_vecZhxBox[re] = tmp;
            }
        }
        
        // Draws a random entry and removes it, so no result repeats beyond its share until the
        // pool empties.
        uzC = mRandom.Next(m_vecZhxBox.Count);
        uzZhx = m_vecZhxBox[uzC];
        m_vecZhxBox.RemoveAt(uzC);

        return uzZhx;
    }

    private AnimalType GetAnimalType() {
        AnimalType uzType = AnimalType.INVALID;
        // The thresholds split the draw into bands of 2 for LION, 4 for PANDA, 8 for MONKEY and
        // the rest for RABBIT, so rarer animals win less often.
        int uzR = mRandom.Next(24);
        if (uzR < 2) {
            uzType = AnimalType.LION;
        } else if (uzR < 6) {
            uzType = AnimalType.PANDA;
        } else if (uzR < 14) {
            uzType = AnimalType.MONKEY;
        } else {
            uzType = AnimalType.RABBIT;
        }
        return uzType;
    }
    
    /** ランダムな位置を返す（無駄が多いですが）
     */
    private int GetAnimalPointer()
    {
        // 当たるやつは決める
        AnimalType uzType = GetAnimalType();

        // ランダムな位置を決める
        int uzR = mRandom.Next(GameConstants.TOTAL_ANIMAL_COUNT);
        
        // そこから表を後ろ方向へ移動させ探し当てる
        for (int uzR2 = uzR; uzR2 < GameConstants.TOTAL_ANIMAL_COUNT; ++ uzR2) {
            // Scans forward from a random start and wraps to the front, so the first position of
            // the chosen type at or after the start wins. If the type appears nowhere, position 0
            // is returned.
            if (mAnimals[uzR2].Type == uzType) {
                return uzR2;
            }
        }

        // 後方に見つからなければ先頭から探して探し当てる
        for (int i = 0; i < uzR; ++ i) {
            if (mAnimals[i].Type == uzType) {
                return i;
            }
        }
        
        // あほですがいちお
        return 0;
    }

    private void PrepareNextRound()
    {
        // Must run before Fetch so the pool is never empty when it is drawn from.
        Start();

        // 配分テーブル取出し
        TWheelTable tWT = Fetch();
    
        // 色をセットする
        for (int i = 0; i < GameConstants.TOTAL_ANIMAL_COUNT; ++ i) {
            mAnimals[i].Color = tWT.uzColor[i];
        }
        
        // 財布に倍数をセットする
        for (int i = 0; i < GameConstants.SLOT_COUNT; ++ i) {
            // Bets are cleared here; their stakes were already taken from gold when placed and
            // paid out at the end of play.
            mSlots[i].Ratio = tWT.uzRate[i];
            mSlots[i].TotalScore = 0;
        }
        mTotalBet = 0;

        mAckBeginRoundEventArgs.Clear();
        mAckBeginRoundEventArgs.Gold = mGold;
        mAckBeginRoundEventArgs.Money = mMoney;
        mAckBeginRoundEventArgs.Reward = mReward;
        // The reported play length is the same constant that mPlayCountdown was built with.
        mAckBeginRoundEventArgs.Timeout = GameConstants.ROUND_PLAY_TIME;
        for (int i = 0; i < mAnimals.Length; ++i)
        {
            mAckBeginRoundEventArgs.LightArray[i] = mAnimals[i].Color;
        }
        for (int i = 0; i < mSlots.Length; ++i)
        {
            mAckBeginRoundEventArgs.Rate[i] = mSlots[i].Ratio;
        }

        if (OnBeginRound != null)
        {
            OnBeginRound(this, mAckBeginRoundEventArgs);
        }
    }

    /// <summary>
    /// The win for one animal-color slot is its stake times its ratio; for example, 10 staked at
    /// ratio 8 returns 80. An INVALID animal or color returns 0.
    /// </summary>
    private uint GetSlotWin(AnimalType animal, LightColor color)
    {
        uint win = 0;
        if (animal != AnimalType.INVALID && color != LightColor.INVALID)
        {
            // Assumes colors and animals are numbered from 1, with four animals per color.
            int slot = (int)(color - 1) * 4 + (int)(animal - 1);
            win = mSlots[slot].TotalScore * mSlots[slot].Ratio;
        }
        return win;
    }
}
