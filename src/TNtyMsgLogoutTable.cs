/// <summary>
/// 业务消息定义:用户离开桌子
/// </summary>
public class TNtyMsgLogoutTable : NetMessage
{
    /// <summary>
    /// All three stay zero until Load runs.
    /// </summary>
    public uint uUserId;
    public ushort uTableId;
    public ushort uChairId;

    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TNtyMsgLogoutTable;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TNtyMsgLogoutTable, TNtyMsgLogoutTable.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgLogoutTable();
    }

    /// <summary>
    /// Reads a 4-byte user id, then the table and chair ids as 2-byte values, 8 bytes in all after
    /// the base data.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        uUserId = stream.ReadUInt32();
        uTableId = stream.ReadUInt16();
        uChairId = stream.ReadUInt16();
    }
}
