/// <summary>
/// 业务消息定义:发送状态信息
/// </summary>
public class TReqMsgKeepAlive : NetMessage
{
    /// <summary>
    /// Has no fields and no Save override, so the command id is its only distinction.
    /// </summary>
    public override ushort Command
    {
        get
        {
            return NetMsgType.NETMSG_KEEPALIVE;
        }
    }
}
