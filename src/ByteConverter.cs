/// <summary>
/// Writes 16- and 32-bit integers into an existing buffer at startIndex in little-endian order,
/// least significant byte first.
/// </summary>
public class ByteConverter
{
    /// <summary>
    /// A short of -2 gives FE FF: masking with 0xFF keeps each byte's two's-complement bits.
    /// </summary>
    public static void GetBytes(short value, byte[] buffer, int startIndex)
    {
        buffer[startIndex + 0] = (byte)((value >> 0) & 0xFF);
        buffer[startIndex + 1] = (byte)((value >> 8) & 0xFF);
    }
    /// <summary>
    /// 0x01020304 at index 0 yields 04 03 02 01; startIndex + 3 must lie inside the buffer or an
    /// IndexOutOfRangeException is thrown.
    /// </summary>
    public static void GetBytes(int value, byte[] buffer, int startIndex)
    {
        buffer[startIndex + 0] = (byte)((value >> 0) & 0xFF);
        buffer[startIndex + 1] = (byte)((value >> 8) & 0xFF);
        buffer[startIndex + 2] = (byte)((value >> 16) & 0xFF);
        buffer[startIndex + 3] = (byte)((value >> 24) & 0xFF);
    }
    public static void GetBytes(ushort value, byte[] buffer, int startIndex)
    {
        buffer[startIndex + 0] = (byte)((value >> 0) & 0xFF);
        buffer[startIndex + 1] = (byte)((value >> 8) & 0xFF);
    }
    public static void GetBytes(uint value, byte[] buffer, int startIndex)
    {
        buffer[startIndex + 0] = (byte)((value >> 0) & 0xFF);
        buffer[startIndex + 1] = (byte)((value >> 8) & 0xFF);
        buffer[startIndex + 2] = (byte)((value >> 16) & 0xFF);
        buffer[startIndex + 3] = (byte)((value >> 24) & 0xFF);
    }
}
