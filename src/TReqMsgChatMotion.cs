/*
 * Sends a chat motion: Save appends the target user id and the motion id as two 4-byte unsigned
 * values after the base data.
 */
using System.IO;
/// <summary>
/// 业务消息定义:发送聊天动作
/// </summary>
public class TReqMsgChatMotion : NetMessage
{
    public uint uToUserId;
    public uint uMotionId;

    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TReqMsgChatMotion;
        }
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(uToUserId);
        writer.Write(uMotionId);
    }
}
