/*
 * Decodes a notice carrying currency values for any number of users. The payload is a 4-byte count
 * followed by that many 16-byte records of user id, gold, money and reward. Load collects the
 * records in a list and then stores them as an array in mUsers.
 */
using System.Collections.Generic;

/// <summary>
/// 业务消息定义:用户货币变更通知
/// </summary>
public class TNtyMsgGetUserCurrency : NetMessage
{
    /// <summary>
    /// Because this is a struct, each record is copied by value when it is added to the list and
    /// again into the array.
    /// </summary>
    public struct TNetUserCurrency
    {
        public uint UserId;
        public uint Gold;
        public uint Money;
        public uint Reward;
    }
    private TNetUserCurrency[] mUsers;

    public override ushort Command
    {
        get
        {
            return NetMsgType.ID_TNtyMsgGetUserCurrency;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(NetMsgType.ID_TNtyMsgGetUserCurrency, TNtyMsgGetUserCurrency.NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgGetUserCurrency();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        uint usercount = stream.ReadUInt32();

        // With a count of zero, no array is built and mUsers keeps its previous value, which is
        // null on a fresh instance.
        if (usercount > 0)
        {
            List<TNtyMsgGetUserCurrency.TNetUserCurrency> users = new List<TNtyMsgGetUserCurrency.TNetUserCurrency>();

            for (uint i = 0; i < usercount; i++)
            {
                TNtyMsgGetUserCurrency.TNetUserCurrency user = new TNtyMsgGetUserCurrency.TNetUserCurrency();
                user.UserId = stream.ReadUInt32();
                user.Gold = stream.ReadUInt32();
                user.Money = stream.ReadUInt32();
                user.Reward = stream.ReadUInt32();
                users.Add(user);
            }

            mUsers = users.ToArray();
        }
    }
}
