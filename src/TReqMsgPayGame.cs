/*
 * Sends a single bet: Save appends the slot and the chip amount as two 4-byte unsigned values, and
 * Clear zeroes both so the instance can be reused.
 */
using System.IO;

/// <summary>
/// 业务消息定义:下注请求
/// </summary>
public class TReqMsgPayGame : NetMessage
{
    public uint Slot;
    public uint Chip;
    
    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TReqMsgPayGame;
        }
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(Slot);
        writer.Write(Chip);
    }

    public void Clear()
    {
        Slot = 0;
        Chip = 0;
    }
}
