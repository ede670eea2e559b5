/// <summary>
/// 业务消息定义:请求领取赈灾金
/// </summary>
public class TReqMsgGetAlms : NetMessage
{
    /// <summary>
    /// Has no fields and does not override Save, so only its command id identifies the request.
    /// </summary>
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TReqMsgGetAlms;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TReqMsgGetAlms, TReqMsgGetAlms.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgGetAlms();
    }
}
