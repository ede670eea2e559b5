/// <summary>
/// Holds bet amounts for 15 slots, kept apart as the local player's bets and everyone else's, with
/// a slot's total being their sum. Every accessor checks the slot range: an out-of-range read
/// returns 0 and an out-of-range write is dropped.
/// </summary>
public class BetInfo
{
    public const int MAX_SLOT = 15;

    private int[] mBetSlots = new int[MAX_SLOT];

    private int[] mOtherBet = new int[MAX_SLOT];
    private int GetSelfBet(int slot)
    {
        int result = 0;
        if (slot >= 0 && slot < MAX_SLOT)
        {
           result = mBetSlots[slot];
        }
        return result;
    }
 
    private int GetTotalBet(int slot)
    {
        int result = 0;
        if (slot >= 0 && slot < MAX_SLOT)
        {
            result = mOtherBet[slot] + mBetSlots[slot];
        }
        return result;
    }
 
    private void SetSelfBet(int slot, int value)
    {
        if (slot >= 0 && slot < MAX_SLOT)
        {
            mBetSlots[slot] = value;
        }
    }

    private void SetOtherBet(int slot, int value)
    {
        if (slot >= 0 && slot < MAX_SLOT)
        {
            mOtherBet[slot] = value;
        }
    }
    /// <summary>
    /// Leaves other players' amounts untouched; ClearAllBet zeroes both arrays.
    /// </summary>
    private void ClearSelfBet()
    {
        for (int i = 0; i < mBetSlots.Length; ++i)
        {
            mBetSlots[i] = 0;
        }
    }
    private void ClearAllBet()
    {
        for (int i = 0; i < MAX_SLOT; ++i)
        {
            mBetSlots[i] = 0;
            mOtherBet[i] = 0;
        }
    }
}
