/// <summary>
/// 业务消息定义:获取用户综合数据
/// </summary>
public class TReqMsgGetUserInfo : TReqMsgGetUserInfoBase
{
    /// <summary>
    /// The body is the user id list written by the base class; add ids with AddUser before sending.
    /// </summary>
    public override ushort Command
    {
        get
        {
            return (ushort)BusinessCommand.C2S_GET_USER_INFO;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType((ushort)BusinessCommand.C2S_GET_USER_INFO, TReqMsgGetUserInfo.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgGetUserInfo();
    }
}
