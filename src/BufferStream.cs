using System;
using System.IO;
using System.Text;


/// <summary>
/// Class provides a buffer object with streaming aibility.
/// A port of Java ByteInputStream and ByteOutputStream.
/// </summary>
public class BufferStream
{
    private byte[] mBuffer;

    private int mPosition;

    private int mSize;

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="buffer">Initial buffer</param>
    public BufferStream(byte[] buffer) 
    {
        mBuffer = buffer;
    }

    /// <summary>
    /// Get buffer data
    /// </summary>
    public byte[] Buffer 
    {
        get
        {
            return mBuffer;
        }
    }

    /// <summary>
    /// Set buffer read/write position
    /// </summary>
    public int Position
    {
        get
        {
            return mPosition;
        }

        set
        {
            // Values outside 0..Size are ignored without an exception, and the position stays
            // where it was.
            if (value >= 0 && value <= mSize)
            {
                mPosition = value;
            }
        }
    }

    /// <summary>
    /// Get the left data size for reading
    /// </summary>
    public int LeftDataSize
    {
        get
        {
            return mSize - mPosition;
        }
    }

    /// <summary>
    /// Return ture of read position is equal or bigger then buffer size
    /// </summary>
    public bool IsEndOfStream
    {
        get
        {
            return mPosition >= mSize;
        }
    }

    /// <summary>
    /// Get buffer size for reading
    /// </summary>
    public int Size
    {
        get
        {
            return mSize;
        }
    }

    /// <summary>
    /// Rewind buffer to an given size. Usefull for read operations.
    /// </summary>
    /// <param name="size">size, must be smaller then buffer</param>
    public void RewindBuffer(int size) 
    {
        // A size equal to Buffer.Length is allowed. The array is kept and reading restarts at 0.
        if (size > mBuffer.Length) 
        {
            throw new ArgumentOutOfRangeException("Rewind size is bigger than buffer size!");
        }

        mPosition = 0;
        mSize = size;
    }

    /// <summary>
    /// Rewind buffer to an given size. Useful for read operations.
    /// </summary>
    /// <param name="buffer">Rewind buffer</param>
    /// <param name="start">Operation start pos</param>
    /// <param name="size">size, must be smaller then buffer</param>
    public void RewindBuffer(byte[] buffer, int start, int size)
    {
        // Size becomes an end offset, not a count: start 10 with size 20 makes bytes 10..29
        // readable and sets Size to 30. The caller must keep start + size within buffer.Length.
        mBuffer = buffer;
        mPosition = start;
        mSize = size + start;
    }

    /// <summary>
    /// Read data from current position
    /// </summary>
    /// <param name="buffer">Read buffer</param>
    /// <param name="offset">Read buffer start</param>
    /// <param name="count">Length to be read</param>
    public void Read(byte[] buffer, int offset, int count) 
    {
        // The end-of-stream check runs first, so a short stream reports EndOfStreamException even
        // when offset is also out of range.
        if (count < 0 || count > mSize - mPosition)
        {
            throw new EndOfStreamException();
        }

        if (offset < 0 || count > buffer.Length - offset)
        {
            throw new ArgumentOutOfRangeException("offset");
        }

        for (int i = 0; i < count; i++) 
        {
            buffer[offset + i] = mBuffer[mPosition + i];
        }
        mPosition += count;
    }

    /// <summary>
    /// Read a byte
    /// </summary>
    public byte ReadByte()
    {
        if (mPosition >= mSize)
        {
            throw new EndOfStreamException();
        }

        byte result = mBuffer[mPosition];
        mPosition++;
        return result;
    }

    /// <summary>
    /// Read a 16 bits integer
    /// </summary>
    public short ReadInt16()
    {
        // Two readable bytes are needed, so Position 8 with Size 9 throws. BitConverter decodes in
        // the host byte order.
        if (mPosition + 1 >= mSize)
        {
            throw new EndOfStreamException();
        }

        short result = BitConverter.ToInt16(mBuffer, mPosition);
        mPosition += 2;
        return result;
    }

    /// <summary>
    /// Read a 32 bits integer
    /// </summary>
    public int ReadInt32()
    {
        // Four readable bytes are needed, that is Position + 4 <= Size.
        if (mPosition + 3 >= mSize)
        {
            throw new EndOfStreamException();
        }

        int result = BitConverter.ToInt32(mBuffer, mPosition);
        mPosition += 4;
        return result;
    }

    /// <summary>
    /// Read a 16 bits unsigned integer
    /// </summary>
    public ushort ReadUInt16()
    {
        if (mPosition + 1 >= mSize)
        {
            throw new EndOfStreamException();
        }

        ushort result = BitConverter.ToUInt16(mBuffer, mPosition);
        mPosition += 2;
        return result;
    }

    /// <summary>
    /// Read a 32 bits unsigned integer
    /// </summary>
    public uint ReadUInt32()
    {
        if (mPosition + 3 >= mSize)
        {
            throw new EndOfStreamException();
        }

        uint result = BitConverter.ToUInt32(mBuffer, mPosition);
        mPosition += 4;
        return result;
    }

    /// <summary>
    /// Read an utf8 tiny string: 1 bytes length + string + '\0'(1 byte)
    /// </summary>
    public string ReadTinyString() 
    {
        byte length = ReadByte();
        // The prefix counts the text bytes plus the trailing zero, so 1 means an empty string and
        // 0 is rejected. "abc" is stored as 04, three text bytes, then 00.
        if (length < 1 || length > LeftDataSize)
        {
            throw new EndOfStreamException();
        }
        byte[] temp = new byte[length - 1];
        Read(temp, 0, temp.Length);
        // This consumes the terminator and discards its value.
        ReadByte();
        return Encoding.UTF8.GetString(temp);
    }

    /// <summary>
    /// Read an utf8 short string: 2 bytes length + string + '\0'(1 byte)
    /// </summary>
    public string ReadShortString() 
    {
        ushort length = ReadUInt16();
        if (length < 1 || length > LeftDataSize)
        {
            throw new EndOfStreamException();
        }
        byte[] temp = new byte[length - 1];
        Read(temp, 0, temp.Length);
        ReadByte();
        return Encoding.UTF8.GetString(temp);
    }

    /// <summary>
    /// Read an utf8 net string: 4 bytes length + string + '\0'(1 byte)
    /// </summary>
    public string ReadNetString() 
    {
        uint length = ReadUInt32();
        if (length < 1 || length > LeftDataSize)
        {
            throw new EndOfStreamException();
        }
        byte[] temp = new byte[length - 1];
        Read(temp, 0, temp.Length);
        ReadByte();
        return Encoding.UTF8.GetString(temp);
    }

    /// <summary>
    /// Write a byte
    /// </summary>
    /// <param name="value">Value to be written</param>
    public void WriteByte(byte value) 
    {
        // Every write sets Size to the new position. Writing after moving Position back drops any
        // later bytes from the readable range. Writing past Buffer.Length throws
        // IndexOutOfRangeException from the array.
        mBuffer[mPosition] = value;
        mPosition++;
        mSize = mPosition;
    }

    /// <summary>
    /// Write 16 bits integer
    /// </summary>
    /// <param name="value">Value to be written</param>
    public void WriteInt16(short value) 
    {
        ByteConverter.GetBytes(value, mBuffer, mPosition);
        // The position advances by 2 whatever ByteConverter wrote, and Size follows the position
        // as in WriteByte.
        mPosition += 2;
        mSize = mPosition;
    }

    /// <summary>
    /// Write 32 bits integer
    /// </summary>
    /// <param name="value">Value to be written</param>
    public void WriteInt32(int value) 
    {
        ByteConverter.GetBytes(value, mBuffer, mPosition);
        mPosition += 4;
        mSize = mPosition;
    }

    /// <summary>
    /// Write 16 bits unsigned integer
    /// </summary>
    /// <param name="value">Value to be written</param>
    public void WriteUInt16(ushort value) 
    {
        ByteConverter.GetBytes(value, mBuffer, mPosition);
        mPosition += 2;
        mSize = mPosition;
    }
 
    /// <summary>
    /// Write 32 bits unsigned integer
    /// </summary>
    /// <param name="value">Value to be written</param>
    public void WriteUInt32(uint value) 
    {
        ByteConverter.GetBytes(value, mBuffer, mPosition);
        mPosition += 4;
        mSize = mPosition;
    }

    /// <summary>
    /// Write an utf8 tiny string: 1 bytes length + string + '\0'(1 byte)
    /// </summary>
    /// <param name="writer">BinaryWriter</param>
    /// <param name="value">String value</param>
    public static void WriteTinyString(BinaryWriter writer, string value)
    {
        byte[] temp = Encoding.UTF8.GetBytes(value);
        // The prefix is the UTF-8 byte count plus one for the terminator, matching ReadTinyString.
        // It wraps above 254 bytes of text, so 255 bytes give a prefix of 0.
        writer.Write((byte)(temp.Length + 1));
        writer.Write(temp);
        writer.Write((byte)0);
    }

    /// <summary>
    /// Write an utf8 short string: 2 bytes length + string + '\0'(1 byte)
    /// </summary>
    /// <param name="writer">BinaryWriter</param>
    /// <param name="value">String value</param>
    public static void WriteShortString(BinaryWriter writer, string value)
    {
        byte[] temp = Encoding.UTF8.GetBytes(value);
        // This counts bytes, not characters: "é" encodes to 2 bytes, giving a prefix of 3. Text
        // longer than 65534 bytes wraps the prefix.
        writer.Write((ushort)(temp.Length + 1));
        writer.Write(temp);
        writer.Write((byte)0);
    }

    /// <summary>
    /// Write an utf8 net string: 4 bytes length + string + '\0'(1 byte)
    /// </summary>
    /// <param name="writer">BinaryWriter</param>
    /// <param name="value">String value</param>
    public static void WriteNetString(BinaryWriter writer, string value)
    {
        byte[] temp = Encoding.UTF8.GetBytes(value);
        // This uses the same layout with a 4-byte prefix, read back by ReadNetString.
        writer.Write((uint)(temp.Length + 1));
        writer.Write(temp);
        writer.Write((byte)0);
    }
}
