/// <summary>
/// 业务消息定义:获取用户综合数据
/// </summary>
public class TReqMsgGetUserInfo : TReqMsgGetUserInfoBase
{
    /// <summary>
    /// The payload is the base class's count-prefixed id list. This command id alone tells it apart
    /// from the base, currency and extend requests.
    /// </summary>
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TReqMsgGetUserInfo;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TReqMsgGetUserInfo, TReqMsgGetUserInfo.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgGetUserInfo();
    }
}
