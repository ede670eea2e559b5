/// <summary>
/// 业务消息定义:结算信息
/// </summary>
public class TAckMsgEndRound : NetMessage
{
    /// <summary>
    /// Holds one settlement row per betting user. Users preallocates eight rows, so Load, Clear and
    /// CopyFrom overwrite fields in place instead of allocating.
    /// </summary>
    public class UserResult
    {
        public uint UserId;
        public uint PayGold;
        public uint WinGold;
    }

    public uint Timeout;
    public uint Bonus;
    public RoundMode Mode;
    public ExtendMode Zhx;
    public ushort BetUserCount;
    public AnimalType[] Animal = new AnimalType[8];
    public LightColor[] Colors = new LightColor[8];
    public byte[] LightPosition = new byte[8];
    public byte[] AnimalPosition = new byte[8];
    public UserResult[] Users = new UserResult[] { new UserResult(), new UserResult(), new UserResult(), new UserResult(), new UserResult(), new UserResult(), new UserResult(), new UserResult() };

    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TAckMsgEndRound;
        }
    }

    /// <summary>
    /// Counts the leading entries whose value is nonzero and stops at the first zero. For Animal
    /// values 3, 5, 0, 7, … it returns 2 and ignores the 7.
    /// </summary>
    public int AnimalCount
    {
        get
        {
            int count = 0;

            for (int i = 0; i < 8; i++)
            {
                if (Animal[i] != 0)
                {
                    count++;
                }
                else
                {
                    break;
                }
            }

            return count;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TAckMsgEndRound, TAckMsgEndRound.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgEndRound();
    }

    /// <summary>
    /// Sets UserId to uint.MaxValue to mark an empty row and zeroes the pay and win gold.
    /// </summary>
    public void Clear()
    {
        Timeout = 0;
        Bonus = 0;
        Mode = RoundMode.INVALID;
        Zhx = ExtendMode.INVALID;
        BetUserCount = 0;

        for (int i = 0; i < 8; i++)
        {
            Animal[i] = AnimalType.INVALID;
            Colors[i] = LightColor.INVALID;
            LightPosition[i] = 0;
            AnimalPosition[i] = 0;
        }
        for (int i = 0; i < 8; i++)
        {
            Users[i].UserId = uint.MaxValue;
            Users[i].PayGold = 0;
            Users[i].WinGold = 0;
        }
    }

    /// <summary>
    /// Layout after the base data: timeout and bonus as 4-byte values, two mode bytes, eight animal
    /// bytes, eight color bytes, eight animal positions, then eight light positions, a 2-byte user
    /// count, and finally 12-byte user records.
    /// </summary>
    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        Timeout = stream.ReadUInt32();
        Bonus = stream.ReadUInt32();
        Mode = (RoundMode)stream.ReadByte();
        Zhx = (ExtendMode)stream.ReadByte();
        for (int i = 0; i < 8; i++)
        {
            Animal[i] = (AnimalType)stream.ReadByte();
        }
        for (int i = 0; i < 8; i++)
        {
            Colors[i] = (LightColor)stream.ReadByte();
        }
        // AnimalPosition is read before LightPosition, the reverse of their declaration order, so
        // swapping these two lines would shift both arrays.
        stream.Read(AnimalPosition, 0, 8);
        stream.Read(LightPosition, 0, 8);

        ushort betUserCount = stream.ReadUInt16();

        for (int i = 0; i < betUserCount; i++)
        {
            uint userId = stream.ReadUInt32();
            uint payGold = stream.ReadUInt32();
            uint winGold = stream.ReadUInt32();

            // Records past the eighth are still read so the stream stays aligned, but they are
            // thrown away. With a count of 10, all 120 bytes are consumed, rows 0–7 are kept and
            // BetUserCount becomes 8.
            if (i < Users.Length)
            {
                Users[i].UserId = userId;
                Users[i].PayGold = payGold;
                Users[i].WinGold = winGold;
            }
        }

        BetUserCount = (ushort)System.Math.Min(betUserCount, Users.Length);
    }

    /// <summary>
    /// Searches the first BetUserCount rows in order and returns null when no row matches. A match
    /// returns the stored UserResult itself, so edits through it change this message.
    /// </summary>
    public UserResult GetUserResultById(uint userId)
    {
        UserResult result = null;

        for (int i = 0; i < BetUserCount && i < Users.Length; i++)
        {
            if (Users[i].UserId == userId)
            {
                result = Users[i];
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Copies values field by field into this instance's own arrays and UserResult objects, so the
    /// two messages share no references. All eight user rows are copied regardless of BetUserCount.
    /// </summary>
    public void CopyFrom(TAckMsgEndRound source)
    {
        Timeout = source.Timeout;
        Bonus = source.Bonus;
        Mode = source.Mode;
        Zhx = source.Zhx;
        BetUserCount = source.BetUserCount;

        for (int i = 0; i < 8; i++)
        {
            Animal[i] = source.Animal[i];
            Colors[i] = source.Colors[i];
            LightPosition[i] = source.LightPosition[i];
            AnimalPosition[i] = source.AnimalPosition[i];
        }

        for (int i = 0; i < 8; i++)
        {
            Users[i].UserId = source.Users[i].UserId;
            Users[i].PayGold = source.Users[i].PayGold;
            Users[i].WinGold = source.Users[i].WinGold;
        }
    }
}
