/// <summary>
/// 业务消息定义:新一场转转(DEBUG)
/// </summary>
public class AckAnimalOrdersEventArgs : NetMessage
{
    public int LightPointer;
    public int AnimalPointer;
    /// <summary>
    /// Animals and Colors are both sized GameConstants.TOTAL_ANIMAL_COUNT and indexed by the same
    /// position, and Clear walks them with that same bound.
    /// </summary>
    public AnimalType[] Animals = new AnimalType[GameConstants.TOTAL_ANIMAL_COUNT];
    public LightColor[] Colors = new LightColor[GameConstants.TOTAL_ANIMAL_COUNT];

    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_AckAnimalOrders;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_AckAnimalOrders, AckAnimalOrdersEventArgs.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new AckAnimalOrdersEventArgs();
    }

    /// <summary>
    /// Zeroes both pointers and sets every array entry to INVALID, so a reused instance keeps
    /// nothing from a previous round.
    /// </summary>
    public void Clear()
    {
        LightPointer = 0;
        AnimalPointer = 0;
        for (int i = 0; i < GameConstants.TOTAL_ANIMAL_COUNT; i++)
        {
            Animals[i] = AnimalType.INVALID;
            Colors[i] = LightColor.INVALID;
        }
    }
}
