/// <summary>
/// 业务消息定义:返回改变头像
/// </summary>
public class TAckMsgChangeAvatar : NetMessage
{
    /// <summary>
    /// Both are raw byte values, and no mapping to sexes or avatars is done here.
    /// </summary>
    public byte uSex;
    public byte uAvatar;
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TAckMsgChangeAvatar;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TAckMsgChangeAvatar, TAckMsgChangeAvatar.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgChangeAvatar();
    }

    /// <summary>
    /// Reads two single bytes, sex then avatar, the same layout that TReqMsgChangeAvatar.Save
    /// writes.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        uSex = stream.ReadByte();
        uAvatar = stream.ReadByte();
    }
}
