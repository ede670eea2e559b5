// Stand-in for the game server's message framing (see shared/protocol.md §1-3), not the real server.
using System;
using System.IO;
using System.Text;

namespace GameServer
{
    // Builds one server->client frame: u32 size, u32 magic, u16 type, u16 command, u32 errno, u32 unique, u32 param, body.
    sealed class Msg
    {
        public const uint Magic = 0xF1E2D3C4;
        public const int HeaderSize = 24;
        public readonly ushort Command;
        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter w;

        public Msg(ushort command, uint errno = 0)
        {
            Command = command;
            w = new BinaryWriter(ms);
            w.Write(0u); w.Write(Magic); w.Write((ushort)0); w.Write(command);
            w.Write(errno); w.Write(0u); w.Write(0u);
        }

        public Msg U8(int v) { w.Write((byte)v); return this; }
        public Msg U16(int v) { w.Write((ushort)v); return this; }
        public Msg U32(uint v) { w.Write(v); return this; }
        public Msg U32(long v) { w.Write((uint)Math.Max(0, Math.Min(uint.MaxValue, v))); return this; }
        public Msg I32(long v) { w.Write((int)Math.Max(int.MinValue, Math.Min(int.MaxValue, v))); return this; }
        public Msg Bytes(byte[] b) { w.Write(b); return this; }

        // u16 L (counting the NUL), L-1 UTF-8 bytes, NUL.
        public Msg Str(string s)
        {
            var b = Encoding.UTF8.GetBytes(s ?? "");
            w.Write((ushort)(b.Length + 1)); w.Write(b); w.Write((byte)0);
            return this;
        }

        public byte[] ToArray()
        {
            w.Flush();
            var a = ms.ToArray();
            BitConverter.GetBytes((uint)a.Length).CopyTo(a, 0);
            return a;
        }
    }

    // Reads a client->server frame body (little-endian); throws EndOfStreamException when short.
    sealed class Req
    {
        public readonly ushort Command;
        readonly byte[] buf;
        int pos;

        public Req(byte[] frame)
        {
            buf = frame;
            Command = BitConverter.ToUInt16(frame, 10);
            pos = Msg.HeaderSize;
        }

        void Need(int n) { if (pos + n > buf.Length) throw new EndOfStreamException(); }
        public int U8() { Need(1); return buf[pos++]; }
        public int U16() { Need(2); int v = BitConverter.ToUInt16(buf, pos); pos += 2; return v; }
        public uint U32() { Need(4); uint v = BitConverter.ToUInt32(buf, pos); pos += 4; return v; }
        public void Skip(int n) { Need(n); pos += n; }
        public string Str()
        {
            int len = U16();
            if (len < 1) throw new EndOfStreamException();
            Need(len);
            var s = Encoding.UTF8.GetString(buf, pos, len - 1);
            pos += len;
            return s;
        }
    }
}
