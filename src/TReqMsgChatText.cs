/*
 * Sends chat text: Save appends the target user id as a 4-byte value and then Content through
 * BufferStream.WriteShortString.
 */
using System.IO;

/// <summary>
/// 业务消息定义:发送聊天文字
/// </summary>
public class TReqMsgChatText : NetMessage
{
    public uint uToUserId;
    /// <summary>
    /// Starts as an empty string, so Save has a string to write even if Content is never set.
    /// </summary>
    public string Content = string.Empty;
    
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TReqMsgChatText;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TReqMsgChatText, TReqMsgChatText.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgChatText();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(uToUserId);
        BufferStream.WriteShortString(writer, Content);
    }
}
