/// <summary>
/// 业务消息定义:通知聊天文字
/// </summary>
public class TNtyMsgChatText : NetMessage
{
    public uint uFromUserId;
    /// <summary>
    /// Starts as an empty string rather than null.
    /// </summary>
    public string Content = string.Empty;
    
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TNtyMsgChatText;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TNtyMsgChatText, TNtyMsgChatText.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgChatText();
    }

    /// <summary>
    /// Reads the sender's id as a 4-byte value, then the text through BufferStream.ReadShortString.
    /// TReqMsgChatText writes the same shape with a target id.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        uFromUserId = stream.ReadUInt32();
        Content = stream.ReadShortString();
    }
}
