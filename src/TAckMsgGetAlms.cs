/// <summary>
/// 业务消息定义:返回领取赈灾金
/// </summary>
public class TAckMsgGetAlms : NetMessage
{
    /// <summary>
    /// Only Load fills these, so both stay zero on a fresh instance.
    /// </summary>
    public uint uAlmsGold;
    public uint uTimeOut;
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TAckMsgGetAlms;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TAckMsgGetAlms, TAckMsgGetAlms.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgGetAlms();
    }

    /// <summary>
    /// Reads two 4-byte unsigned values after the base data, alms gold then timeout; being
    /// unsigned, neither can be negative.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        uAlmsGold = stream.ReadUInt32();
        uTimeOut = stream.ReadUInt32();
    }
}
