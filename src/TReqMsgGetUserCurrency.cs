/// <summary>
/// 业务消息定义:获取用户货币数据
/// </summary>
public class TReqMsgGetUserCurrency : TReqMsgGetUserInfoBase
{
    /// <summary>
    /// Asks for the currency values of each id added through AddUser.
    /// </summary>
    public override ushort Command
    {
        get
        {
            return (ushort)BusinessCommand.C2S_GET_USER_CURRENCY;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType((ushort)BusinessCommand.C2S_GET_USER_CURRENCY, TReqMsgGetUserCurrency.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgGetUserCurrency();
    }
}
