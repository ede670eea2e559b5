/*
 * Builds the request to change sex and avatar. Save appends both as single bytes after the base
 * data, sex first. Register maps its command id to NewMessage in the same way as the incoming
 * types.
 */
using System.IO;

/// <summary>
/// 业务消息定义:请求改变头像
/// </summary>
public class TReqMsgChangeAvatar : NetMessage
{
    public byte uSex;
    public byte uAvatar;

    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TReqMsgChangeAvatar;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TReqMsgChangeAvatar, TReqMsgChangeAvatar.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgChangeAvatar();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(uSex);
        writer.Write(uAvatar);
    }
}
