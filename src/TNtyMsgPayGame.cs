/// <summary>
/// 业务消息定义:下注通知
/// </summary>
public class TNtyMsgPayGame : NetMessage
{
    public uint UserId;
    /// <summary>
    /// Gold, Money and Reward are signed and read with ReadInt32, unlike the unsigned currency
    /// fields of TAckMsgPayGame, so negative values from the stream are kept.
    /// </summary>
    public int Gold;
    public int Money;
    public int Reward;
    /// <summary>
    /// Slot, Total and TotalFake each have GameConstants.SLOT_COUNT entries, and Load reads them in
    /// that order.
    /// </summary>
    public uint[] Slot = new uint[GameConstants.SLOT_COUNT];
    public uint[] Total = new uint[GameConstants.SLOT_COUNT];
    public uint[] TotalFake = new uint[GameConstants.SLOT_COUNT];

    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TNtyMsgPayGame;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TNtyMsgPayGame, TNtyMsgPayGame.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgPayGame();
    }

    /// <summary>
    /// Layout after the base data: a 4-byte user id, three 4-byte signed values, then three arrays
    /// of GameConstants.SLOT_COUNT 4-byte entries each.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        UserId = stream.ReadUInt32();
        Gold = stream.ReadInt32();
        Money = stream.ReadInt32();
        Reward = stream.ReadInt32();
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
