/// <summary>
/// 业务消息定义:通知聊天动作
/// </summary>
public class TNtyMsgChatMotion : NetMessage
{
    /// <summary>
    /// Both stay zero until Load runs.
    /// </summary>
    public uint FromUserId;
    public uint MotionId;
    
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TNtyMsgChatMotion;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TNtyMsgChatMotion, TNtyMsgChatMotion.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgChatMotion();
    }
    
    /// <summary>
    /// Reads the sender's id and then the motion id as 4-byte unsigned values. TReqMsgChatMotion
    /// writes the target's id and a motion id in the same two-value shape.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        FromUserId = stream.ReadUInt32();
        MotionId = stream.ReadUInt32();
    }
}
