/// <summary>
/// 业务消息定义:新一轮动物转转
/// </summary>
public class TAckMsgBeginRound : NetMessage
{
    public uint Gold;
    public uint Money;
    public uint Reward;
    public uint Timeout;
    /// <summary>
    /// TotalTypeChip, TotalTypeChipFake and Rate each hold one value per slot, and Load fills them
    /// in index order.
    /// </summary>
    public uint[] TotalTypeChip = new uint[GameConstants.SLOT_COUNT];
    public uint[] TotalTypeChipFake = new uint[GameConstants.SLOT_COUNT];
    public uint[] Rate = new uint[GameConstants.SLOT_COUNT];
    /// <summary>
    /// Holds one LightColor per animal position, GameConstants.TOTAL_ANIMAL_COUNT entries long.
    /// </summary>
    public LightColor[] LightArray = new LightColor[GameConstants.TOTAL_ANIMAL_COUNT];
    
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TAckMsgBeginRound;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TAckMsgBeginRound, TAckMsgBeginRound.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgBeginRound();
    }

    /// <summary>
    /// Resets the four scalars and every array entry, setting the slot arrays to zero and the light
    /// colors to INVALID, so the instance is ready for reuse.
    /// </summary>
    public void Clear()
    {
        Gold = 0;
        Money = 0;
        Reward = 0;
        Timeout = 0;
        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        {
            TotalTypeChip[i] = 0;
            TotalTypeChipFake[i] = 0;
            Rate[i] = 0;
        }
        for (int i = 0; i < GameConstants.TOTAL_ANIMAL_COUNT; i++)
        {
            LightArray[i] = LightColor.INVALID;
        }
    }

    /// <summary>
    /// Wire order: four 4-byte currency and timeout values, two arrays of GameConstants.SLOT_COUNT 4-byte chip
    /// totals, GameConstants.SLOT_COUNT single-byte rates, then 24 light color bytes.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        // The base class reads first, so this message's fields start after whatever it consumes.
        base.Load(stream);

        Gold = stream.ReadUInt32();
        Money = stream.ReadUInt32();
        Reward = stream.ReadUInt32();
        Timeout = stream.ReadUInt32();

        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        {
            TotalTypeChip[i] = stream.ReadUInt32();
        }
        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        {
            TotalTypeChipFake[i] = stream.ReadUInt32();
        }
        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        {
            // Each rate is a single byte widened to uint, so it can only range from 0 to 255.
            Rate[i] = stream.ReadByte();
        }
        for (int i = 0; i < GameConstants.TOTAL_ANIMAL_COUNT; i++)
        {
            // The byte is cast to LightColor without a range check, so a value outside the enum is
            // stored as it is.
            LightArray[i] = (LightColor)stream.ReadByte();
        }
    }
}
