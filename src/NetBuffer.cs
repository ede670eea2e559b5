/*
 * Rebuilds whole messages from received chunks, which can split or join messages at any byte.
 * AppendData keeps the unfinished tail of one call at the front of mCache and completes it with
 * the head of the next call. It then lets ReadMessage walk a BufferStream laid over mCache to
 * decode every complete message left in the chunk. mCache, mCacheSize and mStream carry state
 * between calls, and each decoded message goes to the handler in arrival order.
 */
using UnityEngine;
using System;

public class NetBuffer 
{
    public delegate void MessageHandler(NetMessage message);

    /// <summary>
    /// Holds a pending partial message from index 0; its length also caps the largest message
    /// accepted.
    /// </summary>
    private byte[] mCache;

    /// <summary>
    /// Scratch space for a 4-byte size field split between cached bytes and new data.
    /// </summary>
    private byte[] mSizeBuffer;

    /// <summary>
    /// Bytes of a partial message waiting in mCache; zero when nothing is pending.
    /// </summary>
    private int mCacheSize;

    private BufferStream mStream;

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="bufferSize"></param>
    public NetBuffer(int bufferSize = 1024 * 1024 * 1) 
    {
        mCache = new byte[bufferSize];
        mStream = new BufferStream(mCache);
        mSizeBuffer = new byte[4];
    }

    /// <summary>
    /// Append received data and dispatch every complete message
    /// </summary>
    /// <param name="data"></param>
    /// <param name="size"></param>
    /// <param name="handler"></param>
    public void AppendData(byte[] data, int size, MessageHandler handler) 
    {
        // Bytes of data already used to finish a pending message.
        int consumed = 0;
        if (mCacheSize > 0) 
        {
            mStream.RewindBuffer(mCache, 0, mCacheSize);
            int messageSize = 4;
            //Get message size
            if (mCacheSize >= 4)
            {
                messageSize = (int)mStream.ReadUInt32();
            }
            else if (mCacheSize + size >= 4)
            {
                //Realy this is rare
                Buffer.BlockCopy(mCache, 0, mSizeBuffer, 0, mCacheSize);
                // e.g. with 2 cached bytes, bytes 0-1 come from mCache and bytes 2-3 from data.
                Buffer.BlockCopy(data, 0, mSizeBuffer, mCacheSize, 4 - mCacheSize);
                messageSize = BitConverter.ToInt32(mSizeBuffer, 0);
            }
            else
            {
                // Fewer than 4 bytes in all: keep them and wait for more.
                Buffer.BlockCopy(data, 0, mCache, mCacheSize, size);
                mCacheSize += size;
                return;
            }

            if (messageSize < NetMessage.MIN_MESSAGE_SIZE || messageSize > mCache.Length)
            {
                throw new Exception("Incorrect data received from network!");
            }

            //Copy message data bytes
            int length = messageSize - mCacheSize;
            // e.g. messageSize 30 with 10 cached and size 50: 20 bytes are copied and the message
            // completes; with size 5, 5 bytes are copied, 15 stay cached, and consumed equals
            // size, so the block below is skipped.
            if (length > size)
            {
                length = size;
            }
            Buffer.BlockCopy(data, 0, mCache, mCacheSize, length);
            consumed = length;
            mCacheSize += length;
            //Real read message
            if (mCacheSize >= messageSize)
            {
                mStream.RewindBuffer(mCache, 0, mCacheSize);
                NetMessage message = ReadMessage();
                mCacheSize = 0;
                if (handler != null && message != null)
                {
                    handler(message);
                }
            }
        }

        // mCacheSize is zero here: a pending message was either completed and cleared, or it used
        // all of data.
        if (consumed < size)
        {
            Buffer.BlockCopy(data, consumed, mCache, mCacheSize, size - consumed);
            mStream.RewindBuffer(mCache, 0, mCacheSize + size - consumed);
            while (true) 
            {
                int position = mStream.Position;
                // Null means either an incomplete message (position unchanged, loop ends) or a
                // skipped unknown command (position moved on).
                NetMessage message = ReadMessage();
                if (message == null)
                {
                    // An unknown command was skipped: the messages after it are still read.
                    if (mStream.Position != position)
                    {
                        continue;
                    }
                    break;
                }

                if (handler != null)
                {
                    handler(message);
                }
            }

            //here is the left stream data
            if (mStream.LeftDataSize > 0) 
            {
                // The unread bytes are the tail of data, so they are copied from there to the
                // front of mCache for the next call.
                mCacheSize = mStream.LeftDataSize;
                Buffer.BlockCopy(data, size - mCacheSize, mCache, 0, mCacheSize);
            }
        }
    }

    /// <summary>
    /// Read a message data
    /// </summary>
    /// <returns>message data</returns>
    private NetMessage ReadMessage() 
    {
        NetMessage message = null;

        if (mStream.LeftDataSize >= NetMessage.MIN_MESSAGE_SIZE) 
        {
            int start = mStream.Position;
            int size = (int)mStream.ReadUInt32();
            if (size < NetMessage.MIN_MESSAGE_SIZE || size > mStream.Buffer.Length)
            {
                throw new Exception("Incorrect data received from network!");
            }
            // The 4 accounts for the size field just read, so this checks that the whole message
            // is present.
            if (mStream.LeftDataSize + 4 >= size) 
            {
                uint magic = mStream.ReadUInt32();
                if (magic != NetMessage.MAGIC_KEY)
                {
                    throw new Exception("Incorrect data received from network!");
                }
                ushort type = mStream.ReadUInt16();
                ushort command = mStream.ReadUInt16();
                // Rewinds so that Load reads the header again from its first field.
                mStream.Position = start;
                message = NetMessageFactory.Instance.CreateMessage(command);
                if (message != null)
                {
                    message.Load(mStream);
                    // Jumps by the declared size whatever Load read, keeping the stream aligned on
                    // the next message.
                    mStream.Position = start + size;
                }
                else
                {
                    mStream.Position = start + size;
                    Debug.Log(string.Format("Unknown Command:{0}", command));
                }
            }
            else 
            {
                mStream.Position = start;
            }
        }

        return message;
    }
}
