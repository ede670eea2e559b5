using System.IO;

/// <summary>
/// 业务消息定义:批量下注请求
/// </summary>
public class TReqMsgPayGameEx : NetMessage
{
    public uint[] Chips = new uint[(int)SlotType.MAX];
    
    public override ushort Command
    {
        get
        {
            return (ushort)BusinessCommand.C2S_PAY_GAME_EX;
        }
    }

    /// <summary>
    /// Writes exactly SlotType.MAX 4-byte chip values, one per slot in slot order; zero means no
    /// bet on that slot.
    /// </summary>
    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        for (int i = 0; i < (int)SlotType.MAX; i++)
        {
            writer.Write(Chips[i]);
        }
    }

    public void Clear()
    {
        for (int i = 0; i < (int)SlotType.MAX; i++)
        {
            Chips[i] = 0;
        }
    }
}
