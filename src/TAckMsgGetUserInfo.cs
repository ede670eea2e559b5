/// <summary>
/// 业务消息定义:返回用户综合数据
/// </summary>
public class TAckMsgGetUserInfo : NetMessage
{
    public uint UserId;
    public uint Gold;
    public uint Money;
    public uint Reward;
    public uint WinCount;
    public uint LostCount;
    public uint TierCount;
    public uint WinOnce;
    public uint PendExp;
    public uint LevelExp;
    public byte Level;
    public byte Vip;
    public byte Sex;
    /// <summary>
    /// Mode and NickName start as LoginMode.PC and an empty string, so an instance read before Load
    /// still has defined values.
    /// </summary>
    public LoginMode Mode = LoginMode.PC;
    public string NickName = string.Empty;

    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TAckMsgGetUserInfo;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TAckMsgGetUserInfo, TAckMsgGetUserInfo.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgGetUserInfo();
    }

    /// <summary>
    /// Layout after the base data: ten 4-byte unsigned values in declaration order, four single
    /// bytes for level, vip, sex and login mode, then the nickname. This is the union of the
    /// TAckMsgGetUserBase and TAckMsgGetUserExtend fields, with one UserId.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        UserId = stream.ReadUInt32();
        Gold = stream.ReadUInt32();
        Money = stream.ReadUInt32();
        Reward = stream.ReadUInt32();
        WinCount = stream.ReadUInt32();
        LostCount = stream.ReadUInt32();
        TierCount = stream.ReadUInt32();
        WinOnce = stream.ReadUInt32();
        PendExp = stream.ReadUInt32();
        LevelExp = stream.ReadUInt32();
        Level = stream.ReadByte();
        Vip = stream.ReadByte();
        Sex = stream.ReadByte();
        Mode = (LoginMode)stream.ReadByte();
        // The nickname is read last, and BufferStream.ReadShortString decides how many bytes it
        // takes.
        NickName = stream.ReadShortString();
    }
}
