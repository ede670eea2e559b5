/// <summary>
/// 业务消息定义:通知游戏内提示
/// </summary>
public class TNtyMsgGameText : NetMessage
{
    public string Content = string.Empty;

    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TNtyMsgGameText;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TNtyMsgGameText, TNtyMsgGameText.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgGameText();
    }

    /// <summary>
    /// The payload after the base data is a single short string, read with the same helper the chat
    /// text message uses. Content starts empty, so it is not null before Load.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);
        Content = stream.ReadShortString();
    }
}
