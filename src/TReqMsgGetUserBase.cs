/// <summary>
/// 业务消息定义:获取用户基础数据
/// </summary>
public class TReqMsgGetUserBase : TReqMsgGetUserInfoBase
{
    /// <summary>
    /// Only the command id is defined here. The list of user ids and its encoding come from
    /// TReqMsgGetUserInfoBase and are filled with AddUser before sending.
    /// </summary>
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TReqMsgGetUserBase;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TReqMsgGetUserBase, TReqMsgGetUserBase.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgGetUserBase();
    }
}
