/// <summary>
/// 业务消息定义:返回用户扩展数据
/// </summary>
public class TAckMsgGetUserExtend : NetMessage
{
    /// <summary>
    /// UserId comes first on the wire and tells which user the six counters that follow belong to.
    /// </summary>
    public uint UserId;
    public uint WinCount;
    public uint LostCount;
    public uint TierCount;
    public uint WinOnce;
    public uint PendExp;
    public uint LevelExp;
    
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TAckMsgGetUserExtend;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TAckMsgGetUserExtend, TAckMsgGetUserExtend.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgGetUserExtend();
    }

    /// <summary>
    /// Reads seven consecutive 4-byte unsigned values in declaration order, 28 bytes after the base
    /// data. The same six counters appear again in TAckMsgGetUserInfo, between the currency values
    /// and the level byte.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        UserId = stream.ReadUInt32();
        WinCount = stream.ReadUInt32();
        LostCount = stream.ReadUInt32();
        TierCount = stream.ReadUInt32();
        WinOnce = stream.ReadUInt32();
        PendExp = stream.ReadUInt32();
        LevelExp = stream.ReadUInt32();
    }
}
