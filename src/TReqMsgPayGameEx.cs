using System.IO;

/// <summary>
/// 业务消息定义:批量下注请求
/// </summary>
public class TReqMsgPayGameEx : NetMessage
{
    public uint[] Chips = new uint[GameConstants.SLOT_COUNT];
    
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TReqMsgPayGameEx;
        }
    }

    /// <summary>
    /// Writes exactly GameConstants.SLOT_COUNT 4-byte chip values, one per slot in slot order; zero means no
    /// bet on that slot.
    /// </summary>
    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        {
            writer.Write(Chips[i]);
        }
    }

    public void Clear()
    {
        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        {
            Chips[i] = 0;
        }
    }
}
