/// <summary>
/// 业务消息定义:通知聊天文字
/// </summary>
public class TNtyMsgChatText : NetMessage
{
    public uint uFromUserId;
    public string Content = string.Empty;
    
    public override ushort Command
    {
        get
        {
            return (ushort)BusinessCommand.B2C_CHAT_TEXT;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType((ushort)BusinessCommand.B2C_CHAT_TEXT, TNtyMsgChatText.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgChatText();
    }

    /// <summary>
    /// The sender id is read first, then the short-string content, matching the request layout.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        uFromUserId = stream.ReadUInt32();
        Content = stream.ReadShortString();
    }
}
