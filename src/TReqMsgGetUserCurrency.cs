/// <summary>
/// 业务消息定义:获取用户货币数据
/// </summary>
public class TReqMsgGetUserCurrency : TReqMsgGetUserInfoBase
{
    /// <summary>
    /// Differs from the other user-data requests only in this command id. The ids to query are
    /// added with AddUser and written by the base class's Save.
    /// </summary>
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TReqMsgGetUserCurrency;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TReqMsgGetUserCurrency, TReqMsgGetUserCurrency.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgGetUserCurrency();
    }
}
