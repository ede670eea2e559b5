/// <summary>
/// 业务消息定义:获取用户扩展数据
/// </summary>
public class TReqMsgGetUserExtend : TReqMsgGetUserInfoBase
{
    /// <summary>
    /// Uses the id list and Save of TReqMsgGetUserInfoBase unchanged, so the payload is a count
    /// followed by ids. Only the command id sets this request apart.
    /// </summary>
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TReqMsgGetUserExtend;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TReqMsgGetUserExtend, TReqMsgGetUserExtend.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgGetUserExtend();
    }
}
