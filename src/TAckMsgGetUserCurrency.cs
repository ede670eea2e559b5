/// <summary>
/// 业务消息定义:返回用户货币数据
/// </summary>
public class TAckMsgGetUserCurrency : NetMessage
{
    /// <summary>
    /// All three stay zero until Load runs.
    /// </summary>
    public uint Gold;
    public uint Money;
    public uint Reward;
    
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TAckMsgGetUserCurrency;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TAckMsgGetUserCurrency, TAckMsgGetUserCurrency.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgGetUserCurrency();
    }

    /// <summary>
    /// Reads three 4-byte unsigned values in the order Gold, Money, Reward, 12 bytes after the base
    /// data. No user id is carried, unlike the per-user records of TNtyMsgGetUserCurrency.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        Gold = stream.ReadUInt32();
        Money = stream.ReadUInt32();
        Reward = stream.ReadUInt32();
    }
}
