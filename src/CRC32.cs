using System.IO.Hashing;

/// <summary>
/// Standard CRC-32 of a byte array (used for the login request's UniqueTag).
/// </summary>
public class CRC32
{
    public static int GetCRC32(byte[] bytes)
    {
        return (int)Crc32.HashToUInt32(bytes);
    }
}
