/*
 * Defines the messages of a binary client protocol: a NetMessage base with a fixed 24-byte header
 * and one subclass per command that adds its own body. Incoming bytes are decoded by Load from a
 * BufferStream once NetMessageFactory has built the subclass for the received command ID. Outgoing
 * messages are written by Save to a BinaryWriter, and FixSize then writes the total length into
 * the first header field. Each subclass supplies its Command and a static Register that maps that
 * ID to a constructor in the factory; request classes override at most Save, and the other classes
 * override at most Load.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public abstract class NetMessage : EventArgs
{
    /// <summary>
    /// Header layout: size 4 + magic 4 + type 2 + command 2 + errno 4 + unique 4 + param 4 = 24
    /// bytes, so a message with no body is exactly this long.
    /// </summary>
    public const int MIN_MESSAGE_SIZE = 24;

    /// <summary>
    /// ReadMessage rejects any message whose second header field differs from this value.
    /// </summary>
    public const uint MAGIC_KEY = 0xF1E2D3C4;

    /// <summary>
    /// Total byte count of the message, set by Load or by FixSize.
    /// </summary>
    uint mSize;

    uint mMagic = MAGIC_KEY;

    ushort mType;
	
    uint mErrno;
	
    uint mUnique;
	
    uint mParam;
	
    /// <summary>
    /// Constructer
    /// </summary>
    protected NetMessage()
    {
    }
	
    /// <summary>
    /// Command ID of Message
    /// </summary>
    public abstract ushort Command
    {
        // Save writes this as the fourth header field; on receipt that field picks the subclass
        // through the factory.
        get;
    }

    /// <summary>
    /// Size field of Message Header. Will return actural size after loading.
    /// </summary>
    public uint Size
    {
        get
        {
            return mSize;
        }
    }

    /// <summary>
    /// Magic field of Message Header.
    /// </summary>
    public uint Magic
    {
        get
        {
            return mMagic;
        }

        set
        {
            mMagic = value;
        }
    }
	
    /// <summary>
    /// Type of Message Header.
    /// </summary>
    public ushort Type
    {
        get
        {
            return mType;
        }

        set
        {
            mType = value;
        }
    }

    /// <summary>
    /// Errno of Message Header. Will be 0 after loaded if succeeded.
    /// </summary>
    public uint Errno
    {
        get
        {
            return mErrno;
        }

        set
        {
            mErrno = value;
        }
    }

    /// <summary>
    /// Utily property refect the result of the request, 
    /// if request succeeded it will be true
    /// </summary>
    public bool IsSuccess
    {
        get
        {
            // True only when the errno header field is zero.
            return mErrno == 0;
        }
    }

    /// <summary>
    /// Unique field of a Message Header.
    /// </summary>
    public uint Unique
    {
        get
        {
            return mUnique;
        }

        set
        {
            mUnique = value;
        }
    }

    /// <summary>
    /// Param field of Message Header.
    /// </summary>
    public uint Param 
    {
        get
        {
            return mParam;
        }
		
        set
        {
            mParam = value;
        }
    }

    /// <summary>
    /// Version field of Message Header.
    /// </summary>
    public uint Version
    {
        get
        {
            return mErrno;
        }

        set
        {
            mErrno = value;
        }
    }

    /// <summary>
    /// Restores the header defaults; the size starts at the 24-byte header length.
    /// </summary>
    private void Reset()
    {
        mSize = MIN_MESSAGE_SIZE;
        mMagic = MAGIC_KEY;
        mType = 0;
        mErrno = 0;
        mUnique = 0;
        mParam = 0;
    }

    /// <summary>
    /// Deserialize Message with given buffer
    /// </summary>
    /// <param name="stream">The entity data to be descerialized</param>
    public virtual void Load(BufferStream stream)
    {
        // Field order must match Save; the size is read again because ReadMessage rewinds to the
        // message start before calling Load.
        mSize = stream.ReadUInt32();
        mMagic = stream.ReadUInt32();
        mType = stream.ReadUInt16();
        // The command ID is skipped, since the subclass fixes it through Command.
        stream.ReadUInt16();
        mErrno = stream.ReadUInt32();
        mUnique = stream.ReadUInt32();
        mParam = stream.ReadUInt32();
    }

    /// <summary>
    /// Serialize Message and save output to writer
    /// </summary>
    /// <param name="writer">data output writer</param>
    public virtual void Save(BinaryWriter writer)
    {
        // mSize is written as stored; FixSize overwrites it once the body is written.
        writer.Write(mSize);
        writer.Write(mMagic);
        writer.Write(mType);
        writer.Write(Command);
        writer.Write(mErrno);
        writer.Write(mUnique);
        writer.Write(mParam);
    }

    /// <summary>
    /// Call after Save with the message written from position 0 of a seekable stream: the current
    /// position is the total length, e.g. 24 + 8 = 32 for TReqMsgLoginGame. That value is stored,
    /// written over the first header field, and the stream is returned to the end.
    /// </summary>
    public void FixSize(BinaryWriter writer)
    {
        mSize = (uint)writer.BaseStream.Position;
        writer.BaseStream.Position = 0;
        writer.Write(mSize);
        writer.BaseStream.Position = mSize;
    }
}

/// <summary>
/// Login authentication request
/// </summary>
public class TReqMsgLoginAuth : NetMessage
{
    /// <summary>
    /// Appended to the password before hashing in EncryptPassword.
    /// </summary>
    public const string USER_PWD_KEY = "USER_PWD_KEY_PLACEHOLDER";

    public LoginMode Mode = LoginMode.PC;

    public byte NetMode;

    public ushort ProxyId;

    /// <summary>
    /// Filled in by Save from the device identifier, so any value set beforehand is overwritten.
    /// </summary>
    public byte[] UniqueTag = new byte[8];

    public string Account = string.Empty;

    public string Password = string.Empty;

    public TReqMsgLoginAuth()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x1000;
        }
    }

    public static void Register()
    {
        // Maps command 0x1000 to NewMessage so the factory can build this class when that ID is
        // received.
        NetMessageFactory.Instance.RegisterMessageType(0x1000, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgLoginAuth();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        // Body: Mode and NetMode as one byte each, ProxyId as 2 bytes, then the 8-byte tag and two
        // short strings.
        writer.Write((byte)Mode);
        writer.Write(NetMode);
        writer.Write(ProxyId);

        byte[] bytes = UTF8Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier);
        // Bytes 0-3 of the tag hold the CRC32.GetCRC32 value of the device identifier, and bytes
        // 4-7 that of the identifier with a fixed suffix, each in BitConverter byte order.
        int crc1 = CRC32.GetCRC32(bytes);
        bytes = UTF8Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier + "/com.zalreren.forest");
        int crc2 = CRC32.GetCRC32(bytes);
        byte[] part1 = BitConverter.GetBytes(crc1);
        byte[] part2 = BitConverter.GetBytes(crc2);
        for (int i = 0; i < 4; i++)
        {
            UniqueTag[i] = part1[i];
            UniqueTag[i + 4] = part2[i];
        }

        for (int i = 0; i < UniqueTag.Length; i++)
        {
            writer.Write(UniqueTag[i]);
        }
        // A short string is a 2-byte length counting the UTF-8 bytes plus a trailing zero, then
        // those bytes and the zero; an empty account gives length 1.
        BufferStream.WriteShortString(writer, Account);
        BufferStream.WriteShortString(writer, EncryptPassword(Password));
    }

    /// <summary>
    /// Returns the MD5 hash of the UTF-8 bytes of the password followed by USER_PWD_KEY as 32
    /// lower-case hex characters; an empty password hashes the key alone.
    /// </summary>
    public string EncryptPassword(string pass)
    {
        MD5 md5Instance = new MD5CryptoServiceProvider();
        byte[] bytes = UTF8Encoding.UTF8.GetBytes(pass + USER_PWD_KEY);
        byte[] hash = md5Instance.ComputeHash(bytes);
        string result = string.Empty;
        for (int i = 0; i < hash.Length; i++)
        {
            result += hash[i].ToString("x2");
        }

        return result;
    }
}

public class TReqMsgLoginGame : NetMessage
{
    public uint uUserId;

    public uint uUserKey;

    public TReqMsgLoginGame()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x1001;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x1001, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgLoginGame();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        // The body is two 4-byte values, giving a 32-byte message.
        writer.Write(uUserId);
        writer.Write(uUserKey);
    }
}

public class TAckMsgLoginGame : NetMessage
{
    public uint UserId;

    public uint PendingExp;

    public uint LevelExp;

    public byte Level;

    public byte Sex;

    public byte Vip;

    public byte AvatarId;

    public uint Gold;

    public uint Money;

    public uint Reward;

    public string Nickname = string.Empty;

    public TAckMsgLoginGame()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x6001;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x6001, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgLoginGame();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);
        // The fixed part of the body is three 4-byte values, four single bytes and three more
        // 4-byte values, 28 bytes in all.
        UserId = stream.ReadUInt32();
        PendingExp = stream.ReadUInt32();
        LevelExp = stream.ReadUInt32();
        Level = stream.ReadByte();
        Sex = stream.ReadByte();
        Vip = stream.ReadByte();
        AvatarId = stream.ReadByte();
        Gold = stream.ReadUInt32();
        Money = stream.ReadUInt32();
        Reward = stream.ReadUInt32();

        // The nickname is only sent when errno is zero; on a failed login the body ends after
        // Reward.
        if (IsSuccess)
        {
            Nickname = stream.ReadShortString();
        }
    }

    /// <summary>
    /// Vip and AvatarId are left out of the text.
    /// </summary>
    public override string ToString()
    {
        return string.Format("UserId:{0}\nPendingExp:{1}\nLevelExp:{2}\nLevel:{3}\n"
            + "Sex:{4}\nGold:{5}\nMoney:{6}\nReward:{7}\nNickName:{8}",
            UserId, PendingExp, LevelExp, Level, Sex, Gold, Money, Reward, Nickname);
    }
}

public class TReqMsgLogoutGame : NetMessage
{
    public TReqMsgLogoutGame()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x1002;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x1002, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgLogoutGame();
    }
}

public class TAckMsgLogoutGame : NetMessage
{
    public TAckMsgLogoutGame()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x6002;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x6002, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgLogoutGame();
    }
}

public class TNtyMsgLogoutGame : NetMessage
{
    public uint UserId;

    public TNtyMsgLogoutGame()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0xb002;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0xb002, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgLogoutGame();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);
        UserId = stream.ReadUInt32();
    }
}

public class TReqMsgGetRoomList : NetMessage
{
    public TReqMsgGetRoomList()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x1003;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x1003, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgGetRoomList();
    }
}

public class TAckMsgGetRoomList : NetMessage
{
    public class TNetGameRoom
    {
        public ushort RoomId;

        public ushort RoomRate;

        public ushort MinPay;

        public ushort MaxPay;

        public uint MinGold;

        public uint MaxGold;

        public byte RoomType;

        public byte Unknow;

        public ushort UserCount;

        public TNetGameRoom()
        {
        }
    }

    public uint RoomCount;

    public TNetGameRoom[] Rooms;

    public TAckMsgGetRoomList()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x6003;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x6003, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgGetRoomList();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);
        RoomCount = stream.ReadUInt32();
        // The count comes from the network and is checked against the bytes left before the array
        // is allocated. Each room takes 20 bytes (2+2+2+2+4+4+1+1+2), so a count that passes can
        // still end in EndOfStreamException from the reads below.
        if (RoomCount > stream.LeftDataSize)
        {
            throw new EndOfStreamException();
        }
        Rooms = new TNetGameRoom[RoomCount];
        for (int i = 0; i < RoomCount; i++)
        {
            Rooms[i] = new TNetGameRoom();
            Rooms[i].RoomId = stream.ReadUInt16();
            Rooms[i].RoomRate = stream.ReadUInt16();
            Rooms[i].MinPay = stream.ReadUInt16();
            Rooms[i].MaxPay = stream.ReadUInt16();
            Rooms[i].MinGold = stream.ReadUInt32();
            Rooms[i].MaxGold = stream.ReadUInt32();
            Rooms[i].RoomType = stream.ReadByte();
            Rooms[i].Unknow = stream.ReadByte();
            Rooms[i].UserCount = stream.ReadUInt16();
        }
    }
}

public class TReqMsgLoginRoom : NetMessage
{
    public ushort uRoomId;

    public ushort uUnknow;

    public TReqMsgLoginRoom()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x1004;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x1004, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgLoginRoom();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        // Body: room ID then uUnknow, 2 bytes each.
        writer.Write(uRoomId);
        writer.Write(uUnknow);
    }
}

public class TAckMsgLoginRoom : NetMessage
{
    public ushort uRoomId;

    public ushort uRoomRate;

    public ushort uMinPay;

    public ushort uMaxPay;

    public uint uMinGold;

    public uint uMaxGold;

    public byte uRoomType;

    public byte uUnknow;

    public ushort uTableCount;

    public TAckMsgLoginRoom()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x6004;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x6004, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgLoginRoom();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        uRoomId = stream.ReadUInt16();
        uRoomRate = stream.ReadUInt16();
        uMinPay = stream.ReadUInt16();
        uMaxPay = stream.ReadUInt16();
        uMinGold = stream.ReadUInt32();
        uMaxGold = stream.ReadUInt32();
        uRoomType = stream.ReadByte();
        uUnknow = stream.ReadByte();
        uTableCount = stream.ReadUInt16();
    }
}

public class TNtyMsgLoginRoom : NetMessage
{
    public class TNetRoomUser
    {
        public uint uUserId;

        public ushort uTableId;

        public ushort uChairId;

        public byte uAvatarId;

        public byte uVip;

        public string NickName = string.Empty;

        public TNetRoomUser()
        {
        }
    }

    public uint uUserCount;

    public TNetRoomUser[] Users;

    public TNtyMsgLoginRoom()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0xb004;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0xb004, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgLoginRoom();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);
        uUserCount = stream.ReadUInt32();
        // Bounds the network count by the bytes left before allocating; each user needs at least
        // 13 bytes: 4+2+2+1+1 plus a short string of at least 3 bytes (2-byte length and the
        // zero).
        if (uUserCount > stream.LeftDataSize)
        {
            throw new EndOfStreamException();
        }

        Users = new TNetRoomUser[uUserCount];
        for (int i = 0; i < uUserCount; i++)
        {
            Users[i] = new TNetRoomUser();
            Users[i].uUserId = stream.ReadUInt32();
            Users[i].uTableId = stream.ReadUInt16();
            Users[i].uChairId = stream.ReadUInt16();
            Users[i].uAvatarId = stream.ReadByte();
            Users[i].uVip = stream.ReadByte();
            // Reads a 2-byte length, the UTF-8 bytes and the trailing zero, leaving the stream on
            // the next user.
            Users[i].NickName = stream.ReadShortString();
        }
    }
}

public class TReqMsgLogoutRoom : NetMessage
{
    public TReqMsgLogoutRoom()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x1005;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x1005, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgLogoutRoom();
    }
}

public class TAckMsgLogoutRoom : NetMessage
{
    public ushort uRoomId;

    public ushort uUnknow;

    public TAckMsgLogoutRoom()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x6005;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x6005, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgLogoutRoom();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);
        uRoomId = stream.ReadUInt16();
        uUnknow = stream.ReadUInt16();
    }
}

public class TNtyMsgLogoutRoom : NetMessage
{
    public uint UserId;

    public ushort uRoomId;

    public ushort uUnknow;

    public TNtyMsgLogoutRoom()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0xb005;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0xb005, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgLogoutRoom();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        UserId = stream.ReadUInt32();
        uRoomId = stream.ReadUInt16();
        uUnknow = stream.ReadUInt16();
    }
}

public class TReqMsgGetTableList : NetMessage
{
    public ushort uRoomId;

    public ushort uTableCount;

    public TReqMsgGetTableList()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x1006;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x1006, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgGetTableList();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        // Body: room ID then table count, 2 bytes each.
        writer.Write(uRoomId);
        writer.Write(uTableCount);
    }
}

public class TAckMsgGetTableList : NetMessage
{
    public class TNetGameTable
    {
        public ushort uTableId;

        public ushort uTableUserCount;

        public TNetTableUser[] Users;

        public TNetGameTable()
        {
        }
    }

    public class TNetTableUser
    {
        public uint uUserId;

        public ushort uChairId;

        public byte uAvatarId;

        public byte uVip;

        public string NickName = string.Empty;

        public TNetTableUser()
        {
        }
    }

    public ushort uRoomId;

    public ushort uTableCount;

    public TNetGameTable[] Tables;

    public TAckMsgGetTableList()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x6006;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x6006, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgGetTableList();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        uRoomId = stream.ReadUInt16();
        uTableCount = stream.ReadUInt16();

        // The table count is 16 bits, so at most 65535 tables; each table carries its own user
        // count and list, read in nested order.
        Tables = new TNetGameTable[uTableCount];
        for (int i = 0; i < uTableCount; i++)
        {
            Tables[i] = new TNetGameTable();
            Tables[i].uTableId = stream.ReadUInt16();
            Tables[i].uTableUserCount = stream.ReadUInt16();

            // Local copy of the per-table count, used as the inner loop bound.
            ushort uTableUserCount = Tables[i].uTableUserCount;

            Tables[i].Users = new TNetTableUser[uTableUserCount];
            for (int j = 0; j < uTableUserCount; j++)
            {
                Tables[i].Users[j] = new TNetTableUser();
                Tables[i].Users[j].uUserId = stream.ReadUInt32();
                Tables[i].Users[j].uChairId = stream.ReadUInt16();
                Tables[i].Users[j].uAvatarId = stream.ReadByte();
                Tables[i].Users[j].uVip = stream.ReadByte();
                Tables[i].Users[j].NickName = stream.ReadShortString();
            }
        }
    }
}

public class TReqMsgLoginTable : NetMessage
{
    public ushort uTableId;

    public ushort uChairId;

    public TReqMsgLoginTable()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x1007;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x1007, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgLoginTable();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(uTableId);
        writer.Write(uChairId);
    }
}

public class TAckMsgLoginTable : NetMessage
{
    public struct TNetForestHistory
    {
        public RoundMode Mode;

        public ExtendMode Zhx;

        public AnimalType Animal;

        public LightColor Color;

        public uint Bonus;
    }

    public ushort uRoomId;

    public ushort uTableId;

    public ushort uChairId;

    public ushort uUnknow;

    public uint uTimeOut;

    /// <summary>
    /// Sized from GameConstants, and Load fills them with the same counts, so array lengths match
    /// the loops.
    /// </summary>
    public TNetForestHistory[] stzHistory = new TNetForestHistory[GameConstants.HISTORY_COUNT];

    public uint[] Rate = new uint[GameConstants.SLOT_COUNT];

    public LightColor[] Colors = new LightColor[GameConstants.TOTAL_ANIMAL_COUNT];

    public uint AnimalPosition;

    public uint LightPosition;

    public TAckMsgLoginTable()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x6007;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x6007, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgLoginTable();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);
        uRoomId = stream.ReadUInt16();
        uTableId = stream.ReadUInt16();
        uChairId = stream.ReadUInt16();
        uUnknow = stream.ReadUInt16();
        uTimeOut = stream.ReadUInt32();

        // Each history entry is 4 bytes: mode, extended mode, animal-or-bonus, colour.
        for (int i = 0; i < GameConstants.HISTORY_COUNT; i++)
        {
            stzHistory[i].Mode = (RoundMode)stream.ReadByte();
            stzHistory[i].Zhx = (ExtendMode)stream.ReadByte();

            byte animal = stream.ReadByte();
            // In SPECIAL_5 rounds the third byte holds the bonus instead of an animal, and Animal
            // is set to RABBIT; otherwise Bonus is cleared to 0.
            if (stzHistory[i].Mode == RoundMode.SPECIAL_5)
            {
                stzHistory[i].Bonus = animal;
                stzHistory[i].Animal = AnimalType.RABBIT;
            }
            else
            {
                stzHistory[i].Animal = (AnimalType)animal;
                stzHistory[i].Bonus = 0;
            }
            stzHistory[i].Color = (LightColor)stream.ReadByte();
        }

        for (int i = 0; i < GameConstants.SLOT_COUNT; i++)
        {
            // Each rate is sent as one byte and widened to uint.
            Rate[i] = stream.ReadByte();
        }

        for (int i = 0; i < GameConstants.TOTAL_ANIMAL_COUNT; i++)
        {
            Colors[i] = (LightColor)stream.ReadByte();
        }

        // Both positions are sent as single bytes.
        AnimalPosition = stream.ReadByte();
        LightPosition = stream.ReadByte();
    }
}

public class TNtyMsgLoginTable : NetMessage
{
    /// <summary>
    /// Read as 16 bits, unlike the 32-bit user IDs in the other messages.
    /// </summary>
    public ushort uUserId;

    public ushort uTableId;

    public ushort uChairId;

    public TNtyMsgLoginTable()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0xb007;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0xb007, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgLoginTable();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);

        uUserId = stream.ReadUInt16();
        uTableId = stream.ReadUInt16();
        uChairId = stream.ReadUInt16();
    }
}

public class TNtyMsgLoginTableEx : NetMessage
{
    public class TNetTableUser
    {
        public uint uUserId;

        public ushort uChairId;

        public byte uAvatarId;

        public byte uVip;

        public string NickName;

        public TNetTableUser()
        {
        }
    }

    public uint uUserCount;

    public TNetTableUser[] Users;

    public TNtyMsgLoginTableEx()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0xb007;
        }
    }

    public static void Register()
    {
        // TNtyMsgLoginTable also registers 0xb007; which class the factory creates depends on how
        // NetMessageFactory treats a repeated ID and on which Register runs last.
        NetMessageFactory.Instance.RegisterMessageType(0xb007, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TNtyMsgLoginTableEx();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);
        uUserCount = stream.ReadUInt32();
        if (uUserCount > stream.LeftDataSize)
        {
            throw new EndOfStreamException();
        }
        Users = new TNetTableUser[uUserCount];

        for (int i = 0; i < uUserCount; i++)
        {
            Users[i] = new TNetTableUser();
            Users[i].uUserId = stream.ReadUInt32();
            Users[i].uChairId = stream.ReadUInt16();
            Users[i].uAvatarId = stream.ReadByte();
            Users[i].uVip = stream.ReadByte();
            Users[i].NickName = stream.ReadShortString();
        }
    }
}


public class TReqMsgLogoutTable : NetMessage
{
    public TReqMsgLogoutTable()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x1008;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x1008, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TReqMsgLogoutTable();
    }
}

public class TAckMsgLogoutTable : NetMessage
{
    public ushort uTableId;

    public ushort uChairId;

    public int iGold;

    public int iMoney;

    public int iReward;

    public TAckMsgLogoutTable()
    {
    }

    /// <summary>
    /// Command ID
    /// </summary>
    public override ushort Command
    {
        get
        {
            return 0x6008;
        }
    }

    public static void Register()
    {
        NetMessageFactory.Instance.RegisterMessageType(0x6008, NewMessage);
    }

    private static NetMessage NewMessage()
    {
        return new TAckMsgLogoutTable();
    }

    public override void Load(BufferStream stream)
    {
        base.Load(stream);
        uTableId = stream.ReadUInt16();
        uChairId = stream.ReadUInt16();
        // Read as signed 32-bit values, so they can be negative.
        iGold = stream.ReadInt32();
        iMoney = stream.ReadInt32();
        iReward = stream.ReadInt32();
    }
}
