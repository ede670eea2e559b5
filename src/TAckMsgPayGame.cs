/// <summary>
/// 业务消息定义:下注返回
/// </summary>
public class TAckMsgPayGame : NetMessage
{
    public uint Gold;
    public uint Money;
    public uint Reward;
    public uint[] Slot = new uint[GameConstants.SLOT_COUNT];
    public uint[] Total = new uint[GameConstants.SLOT_COUNT];
    public uint[] TotalFake = new uint[GameConstants.SLOT_COUNT];
    
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TAckMsgPayGame;
        }
    }

    /// <summary>
    /// Zeroes the currency values and the first GameConstants.SLOT_COUNT entries of each per-slot array so the
    /// instance can be reused.
    /// </summary>
    public void Clear()
    {
        Gold = 0;
        Money = 0;
        Reward = 0;
        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        {
            Slot[i] = 0;
            Total[i] = 0;
            TotalFake[i] = 0;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TAckMsgPayGame, TAckMsgPayGame.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgPayGame();
    }

    /// <summary>
    /// Wire order is three 4-byte currency values, then three arrays of GameConstants.SLOT_COUNT 4-byte entries
    /// each: per-slot own bets, per-slot totals, then per-slot displayed totals.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        Gold = stream.ReadUInt32();
        Money = stream.ReadUInt32();
        Reward = stream.ReadUInt32();
        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        {
            Slot[i] = stream.ReadUInt32();
        }
        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        {
            Total[i] = stream.ReadUInt32();
        }
        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        {
            TotalFake[i] = stream.ReadUInt32();
        }
    }
}
