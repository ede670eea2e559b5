/*
 * Drives LocalServer directly, with no scene, by calling Update until its events fire. The
 * constructor subscribes to the begin-round, pay and end-round events. These fill a Round record:
 * the gold at the start, a copy of the rates, the gold after betting and the end message.
 * PlayRound returns that record, and ExpectedWin recomputes the payout from its rates and the
 * drawn result, to compare with what the server reported.
 */
using UnityEngine;
using Xunit;

// The offline server's round rules: bets in the betting phase take gold, the end of the round pays
// stake x rate on the drawn slots (by mode) and the banker/tie/player side bet by its rate.
public class LocalServerTests
{
    /// <summary>
    /// Staked on each of the 15 slots, so a betting round costs 150 gold.
    /// </summary>
    const uint Stake = 10;

    sealed class Round
    {
        public uint GoldBefore;
        /// <summary>
        /// Indices 0-11 are colour × animal slots and 12-14 are banker/tie/player, as Win and
        /// ExpectedWin index them.
        /// </summary>
        public uint[] Rate = new uint[15];
        public uint GoldAfterBets;
        public TAckMsgEndRound End;
    }

    readonly LocalServer mServer = new LocalServer();
    Round mRound;
    bool mEnded;

    public LocalServerTests()
    {
        Engine.Reset();
        Engine.Step(1f); // Time.deltaTime for LocalServer.Update
        // The rates are copied, so later changes to the event's array cannot alter what this round
        // recorded.
        mServer.OnBeginRound += (s, e) => { mRound = new Round { GoldBefore = e.Gold }; e.Rate.CopyTo(mRound.Rate, 0); };
        mServer.OnPayGame += (s, e) => mRound.GoldAfterBets = e.Gold;
        mServer.OnEndRound += (s, e) => { mRound.End = e; mEnded = true; };
    }

    Round PlayRound(bool bet)
    {
        mRound = null;
        while (mRound == null)
            mServer.Update();
        if (bet)
            for (uint slot = 1; slot <= 15; slot++)
                mServer.PayGame(slot, Stake);
        mEnded = false;
        while (!mEnded)
            mServer.Update();
        return mRound;
    }

    static uint Win(Round r, AnimalType animal, LightColor color)
    {
        // Colour and animal count from 1: colour 1 with animal 1 gives slot 0, and colour 3 with
        // animal 4 gives slot 11.
        int slot = ((int)color - 1) * 4 + (int)animal - 1;
        return Stake * r.Rate[slot];
    }

    static uint ExpectedWin(Round r)
    {
        TAckMsgEndRound e = r.End;
        // Zhx 1 to 3 maps to slots 12 to 14. The side bet is counted in every mode.
        uint win = Stake * r.Rate[(int)e.Zhx + 11];
        switch (e.Mode)
        {
            case RoundMode.NORMAL:
                return win + Win(r, e.Animal[0], e.Colors[0]);
            case RoundMode.SPECIAL_3:
                for (int c = 1; c <= 3; c++)
                    win += Win(r, e.Animal[0], (LightColor)c);
                return win;
            case RoundMode.SPECIAL_4:
                for (int a = 1; a <= 4; a++)
                    win += Win(r, (AnimalType)a, e.Colors[0]);
                return win;
            case RoundMode.SPECIAL_5:
                // Entries from 1 up to Bonus-1 are paid. Entry 0 is left out.
                for (int i = 1; i < e.Bonus; i++)
                    win += Win(r, e.Animal[i], e.Colors[i]);
                return win;
        }
        // An unlisted mode gives 0, which fails the WinGold check unless the server also paid
        // nothing.
        return 0;
    }

    [Fact]
    public void RoundsPayStakeTimesRateByModeAndMoveTheGold()
    {
        bool normal = false, special3 = false, special4 = false;
        // Plays up to 2000 betting rounds until NORMAL, SPECIAL_3 and SPECIAL_4 have each been
        // seen. SPECIAL_5 rounds are still checked when drawn, but are not required.
        for (int i = 0; i < 2000 && !(normal && special3 && special4); i++)
        {
            Round r = PlayRound(true);
            Assert.Equal(r.GoldBefore - 15 * Stake, r.GoldAfterBets);
            Assert.Equal(1, r.End.BetUserCount);
            Assert.Equal(15 * Stake, r.End.Users[0].PayGold);
            uint win = ExpectedWin(r);
            Assert.Equal(win, r.End.Users[0].WinGold);
            normal |= r.End.Mode == RoundMode.NORMAL;
            special3 |= r.End.Mode == RoundMode.SPECIAL_3;
            special4 |= r.End.Mode == RoundMode.SPECIAL_4;

            Round next = PlayRound(false);
            // The gold carried into the next round equals the gold after betting plus the win.
            Assert.Equal(r.GoldAfterBets + win, next.GoldBefore);
            // A round without stakes reports no betting user, whatever was staked before.
            Assert.Equal(0, next.End.BetUserCount);
        }
        Assert.True(normal && special3 && special4);
    }

    [Fact]
    public void BetsOverTheGoldAreRefusedAndAChangedSetCountsTheRefund()
    {
        mRound = null;
        while (mRound == null)
            mServer.Update();
        uint[] all = new uint[15];
        // One more than the gold held, so both the single bet and the set holding it are refused,
        // and GoldAfterBets keeps its default 0.
        all[0] = mRound.GoldBefore + 1;
        mServer.PayGame(1, all[0]);
        mServer.PayGame(all);
        Assert.Equal(0u, mRound.GoldAfterBets);

        // A changed set of bets is paid with the refund of the old ones: 9000 staked, 9500 wanted.
        mServer.PayGame(1, mRound.GoldBefore - 1000);
        uint[] changed = new uint[15];
        // Index 12 is slot 13. The set replaces the slot 1 bet rather than adding to it: with
        // 10000 gold, 1000 is left, the 9000 refund brings it back to 10000, and taking 9500
        // leaves 500.
        changed[12] = mRound.GoldBefore - 500;
        mServer.PayGame(changed);
        Assert.Equal(500u, mRound.GoldAfterBets);
    }
}
