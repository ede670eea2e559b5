/// <summary>
/// 业务消息定义:返回用户基础数据
/// </summary>
public class TAckMsgGetUserBase : NetMessage
{
    public uint UserId;
    public uint Gold;
    public uint Money;
    public uint Reward;
    public byte Level;
    public byte Vip;
    public byte Sex;
    /// <summary>
    /// Defaults to LoginMode.PC until Load overwrites it with the last byte read.
    /// </summary>
    public LoginMode Mode = LoginMode.PC;
    
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TAckMsgGetUserBase;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TAckMsgGetUserBase, TAckMsgGetUserBase.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgGetUserBase();
    }

    /// <summary>
    /// Reads four 4-byte unsigned values (id, gold, money, reward) and then four single bytes
    /// (level, vip, sex, login mode), 20 bytes after the base data. The mode byte is cast to
    /// LoginMode without a range check.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        UserId = stream.ReadUInt32();
        Gold = stream.ReadUInt32();
        Money = stream.ReadUInt32();
        Reward = stream.ReadUInt32();
        Level = stream.ReadByte();
        Vip = stream.ReadByte();
        Sex = stream.ReadByte();
        Mode = (LoginMode)stream.ReadByte();
    }
}
