// Stand-in for the game's TCP server (see shared/protocol.md), not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public sealed class ServerOptions
    {
        public int BettingSeconds = 30;      // BETTING: 0x6012 Timeout
        public int ResultSeconds = 5;        // RESULT: starts with 0x6013; RESULT + WAIT must cover the animation (>= 22 s)
        public int WaitSeconds = 22;         // WAIT before the next BETTING
        public int StartDelaySeconds = 3;    // first BETTING after someone sits at an idle table
        public int TablesPerRoom = 4;
        public long AlmsThreshold = 1000;
        public long AlmsGrant = 2000;
        public int AlmsCooldownSeconds = 600;
        public Action<string> Log;           // null: write "[game] ..." lines to stdout
    }

    public sealed class Server
    {
        public const string PasswordKey = "USER_PWD_KEY_PLACEHOLDER";
        const uint ErrTableFull = 10060005;

        // Wheel ring, position p (1..24) is slot p-1 (GameConstants.ANIMAL_ORDERS). 1 RABBIT, 2 MONKEY, 3 PANDA, 4 LION.
        static readonly byte[] AnimalOrders = { 4, 1, 2, 1, 3, 1, 2, 4, 3, 2, 1, 2, 4, 1, 2, 1, 3, 1, 2, 4, 3, 1, 2, 1 };
        // Rate rows and light counts per colour (LocalServer's AnimalTable / ColorTable).
        static readonly byte[,,] AnimalTable =
        {
            {{8, 13, 23, 46}, {7, 11, 20, 40}, {4, 7, 12, 25}},
            {{8, 11, 20, 35}, {6, 10, 17, 31}, {5, 8, 14, 28}},
            {{7, 11, 20, 40}, {6, 10, 17, 35}, {5, 8, 15, 31}},
        };
        static readonly int[,] ColorTable = { {4, 8, 12}, {5, 8, 11}, {6, 7, 11}, {6, 8, 10} };

        enum Phase { Idle, Betting, Result, Wait }

        sealed class Room
        {
            public int Id, Type, Rate;
            public long MinPay, MaxPay, MinGold, MaxGold;
            public Table[] Tables;
        }

        sealed class Table
        {
            public Room Room;
            public int Id;
            public readonly Session[] Chairs = new Session[7]; // 1..6
            public Phase Phase = Phase.Idle;
            public DateTime Deadline;
            public byte[] Rates = new byte[15];
            public byte[] Lights = new byte[24];
            public int AnimalPos = 1, LightPos = 1;
            public readonly List<byte[]> History = new List<byte[]>(); // {mode, zhx, animal, color}, most recent last
            public readonly HashSet<Session> Recipients = new HashSet<Session>();
            public IEnumerable<Session> Seated { get { for (int c = 1; c <= 6; c++) if (Chairs[c] != null) yield return Chairs[c]; } }
        }

        sealed class Session
        {
            public Socket Socket;
            public Account Account;
            public int LoginMode = 3;
            public Room Room;
            public Table Table;
            public int Chair;
            public readonly long[] Stake = new long[15];
            public bool Dead;
            public string Peer;
        }

        readonly AccountStore store;
        readonly ServerOptions opt;
        readonly Room[] rooms;
        readonly Dictionary<uint, Session> online = new Dictionary<uint, Session>();
        readonly List<Session> sessions = new List<Session>();
        readonly Random rnd = new Random();
        TcpListener listener;
        volatile bool running;

        public int Port { get; private set; }

        public Server(AccountStore store, ServerOptions options)
        {
            this.store = store;
            opt = options ?? new ServerOptions();
            // GlobalData.cs room table: type, rate, minPay, maxPay, minGold, maxGold.
            long[,] defs = { {1, 1, 20, 1000, 0, 20000}, {2, 50, 500, 10000, 20000, 100000},
                             {3, 100, 1000, 30000, 100000, 300000}, {4, 200, 5000, 80000, 300000, 0xffffffffL} };
            rooms = new Room[4];
            for (int i = 0; i < 4; i++)
            {
                var r = new Room { Id = i + 1, Type = (int)defs[i, 0], Rate = (int)defs[i, 1], MinPay = defs[i, 2],
                                   MaxPay = Math.Min(defs[i, 3], ushort.MaxValue), MinGold = defs[i, 4], MaxGold = defs[i, 5] };
                r.Tables = new Table[Math.Max(1, opt.TablesPerRoom)];
                for (int t = 0; t < r.Tables.Length; t++)
                {
                    r.Tables[t] = new Table { Room = r, Id = t + 1 };
                    NewLayout(r.Tables[t]);
                }
                rooms[i] = r;
            }
        }

        void Log(string s)
        {
            if (opt.Log != null) opt.Log(s); else Console.WriteLine("[game] " + s);
        }

        public void Start(int port = 7001)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            new Thread(AcceptLoop) { IsBackground = true, Name = "game-accept" }.Start();
            new Thread(TickLoop) { IsBackground = true, Name = "game-rounds" }.Start();
            Log("listening on 127.0.0.1:" + Port + " (betting " + opt.BettingSeconds + " s, result " + opt.ResultSeconds + " s, wait " + opt.WaitSeconds + " s)");
        }

        public void Stop()
        {
            running = false;
            try { listener?.Stop(); } catch (Exception) { }
            lock (store.Sync)
                foreach (var s in sessions.ToArray()) { s.Dead = true; Close(s); }
        }

        // ---- connections ----

        void AcceptLoop()
        {
            while (running)
            {
                Socket sock;
                try { sock = listener.AcceptSocket(); } catch (Exception) { break; }
                sock.NoDelay = true;
                var s = new Session { Socket = sock, Peer = sock.RemoteEndPoint.ToString() };
                lock (store.Sync) sessions.Add(s);
                Log("connect " + s.Peer);
                new Thread(() => ReadLoop(s)) { IsBackground = true, Name = "game-conn" }.Start();
            }
        }

        static bool ReadFull(Socket sock, byte[] buf, int off, int n)
        {
            while (n > 0)
            {
                int k = sock.Receive(buf, off, n, SocketFlags.None);
                if (k <= 0) return false;
                off += k; n -= k;
            }
            return true;
        }

        void ReadLoop(Session s)
        {
            try
            {
                var head = new byte[4];
                while (ReadFull(s.Socket, head, 0, 4))
                {
                    uint size = BitConverter.ToUInt32(head, 0);
                    if (size < Msg.HeaderSize || size > 65536) { Log("bad frame size " + size + " from " + s.Peer); break; }
                    var frame = new byte[size];
                    Array.Copy(head, frame, 4);
                    if (!ReadFull(s.Socket, frame, 4, (int)size - 4)) break;
                    if (BitConverter.ToUInt32(frame, 4) != Msg.Magic) { Log("bad magic from " + s.Peer); break; }
                    lock (store.Sync)
                    {
                        if (s.Dead) break;
                        try { Handle(s, new Req(frame)); }
                        catch (EndOfStreamException) { Log("short body for 0x" + BitConverter.ToUInt16(frame, 10).ToString("X4") + " from " + s.Peer + ", ignored"); }
                    }
                }
            }
            catch (Exception) { }
            lock (store.Sync)
            {
                if (!s.Dead)
                {
                    if (s.Account != null) Log("disconnect " + s.Account.Name + " (" + s.Account.UserId + ")");
                    else Log("disconnect " + s.Peer);
                    s.Dead = true;
                    FullLogout(s);
                }
                sessions.Remove(s);
            }
            Close(s);
        }

        static void Close(Session s)
        {
            try { s.Socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            try { s.Socket.Close(); } catch (Exception) { }
        }

        void Send(Session s, Msg m)
        {
            if (s.Dead && m.Command != 0x6002) return;
            try { s.Socket.Send(m.ToArray()); } catch (Exception) { }
        }

        // ---- dispatch ----

        void Handle(Session s, Req r)
        {
            if (r.Command == 0x1000) { LoginAuth(s, r); return; }
            if (s.Account == null) return; // everything else needs a login
            switch (r.Command)
            {
                case 0x1002: Log("logout game " + s.Account.Name); FullLogout(s); break;
                case 0x1003: Send(s, RoomList()); break;
                case 0x1004: LoginRoom(s, r.U16()); break;
                case 0x1005: LogoutRoom(s); break;
                case 0x1006: { int id = r.U16(); TableList(s, id, r.U16()); break; }
                case 0x1007: LoginTable(s, r.U16()); break;
                case 0x1008: LeaveTable(s, true); break;
                case 0x1009: Alms(s); break;
                case 0x100A: { int sex = r.U8(); ChangeAvatar(s, sex, r.U8()); break; }
                case 0x100B:
                    {
                        uint n = r.U32();
                        for (uint i = 0; i < n && i < 256; i++)
                        {
                            var a = store.Find(r.U32());
                            if (a != null) Send(s, UserInfo(a));
                        }
                        break;
                    }
                case 0x100F: { uint slot = r.U32(); PayGame(s, slot, r.U32()); break; }
                case 0x1010:
                    {
                        var v = new long[15];
                        for (int i = 0; i < 15; i++) v[i] = r.U32();
                        PayGameEx(s, v);
                        break;
                    }
                case 0x1015:
                    {
                        r.U32();
                        uint motion = r.U32();
                        if (s.Table != null)
                            foreach (var o in s.Table.Seated) Send(o, new Msg(0xB015).U32(s.Account.UserId).U32(motion));
                        break;
                    }
                default: break; // keep-alive (0) and anything unknown: no reply
            }
        }

        // ---- login ----

        public static string HashPassword(string plain)
        {
            return Portal.Md5((plain ?? "") + PasswordKey);
        }

        void LoginAuth(Session s, Req r)
        {
            int mode = r.U8(); r.U8(); r.U16(); r.Skip(8);
            string name = r.Str();
            string pass = r.Str();
            var a = store.Find(name);
            if (a == null || HashPassword(a.Password) != pass)
            {
                Log("login failed for '" + name + "' from " + s.Peer);
                Send(s, new Msg(0x6001, 1).Bytes(new byte[28]));
                return;
            }
            if (s.Account != null) FullLogout(s);
            Session old;
            if (online.TryGetValue(a.UserId, out old) && old != s)
            {
                Log("kick " + a.Name + " at " + old.Peer);
                FullLogout(old);
                old.Dead = true;
                Send(old, new Msg(0x6002));
                Close(old);
            }
            online[a.UserId] = s;
            s.Account = a;
            s.LoginMode = mode >= 1 && mode <= 3 ? mode : 3;
            if (a.Level == 0) a.Level = 1;
            Log("login " + a.Name + " (" + a.UserId + ") from " + s.Peer + ", gold " + a.Gold);
            Send(s, new Msg(0x6001).U32(a.UserId).U32(a.Exp).U32(LevelExp(a)).U8((int)a.Level).U8(a.Sex).U8(0).U8(a.Sex)
                        .U32(a.Gold).U32(a.Money).U32(a.Reward).Str(Nick(a)));
        }

        void FullLogout(Session s)
        {
            LeaveTable(s, false);
            s.Room = null;
            if (s.Account != null)
            {
                Session cur;
                if (online.TryGetValue(s.Account.UserId, out cur) && cur == s) online.Remove(s.Account.UserId);
                s.Account = null;
            }
        }

        static string Nick(Account a) { return string.IsNullOrEmpty(a.Nick) ? a.Name : a.Nick; }
        static uint LevelExp(Account a) { return Math.Max(1u, a.Level) * 100; }

        Msg UserInfo(Account a)
        {
            Session os;
            int mode = online.TryGetValue(a.UserId, out os) ? os.LoginMode : 3;
            return new Msg(0x600B).U32(a.UserId).U32(a.Gold).U32(a.Money).U32(a.Reward).U32(a.Win).U32(a.Lost).U32(a.Tie)
                .U32(a.MaxWin).U32(a.Exp).U32(LevelExp(a)).U8((int)Math.Max(1u, a.Level)).U8(0).U8(a.Sex).U8(mode).Str(Nick(a));
        }

        Msg Currency(Account a) { return new Msg(0x600E).U32(a.Gold).U32(a.Money).U32(a.Reward); }

        // ---- rooms and tables ----

        Room FindRoom(int id) { return rooms.FirstOrDefault(x => x.Id == id); }

        int RoomUsers(Room r) { return sessions.Count(x => !x.Dead && x.Account != null && x.Room == r); }

        Msg RoomRecord(Msg m, Room r, int last)
        {
            return m.U16(r.Id).U16(r.Rate).U16((int)Math.Min(r.MinPay, ushort.MaxValue)).U16((int)r.MaxPay)
                    .U32(r.MinGold).U32(r.MaxGold).U8(r.Type).U8(0).U16(last);
        }

        Msg RoomList()
        {
            var m = new Msg(0x6003).U32((uint)rooms.Length);
            foreach (var r in rooms) RoomRecord(m, r, RoomUsers(r));
            return m;
        }

        void LoginRoom(Session s, int roomId)
        {
            var room = FindRoom(roomId);
            if (room == null)
            {
                Log(s.Account.Name + " asked for unknown room " + roomId);
                Send(s, new Msg(0x6004, 1).Bytes(new byte[20]));
                return;
            }
            LeaveTable(s, false);
            s.Room = room;
            Log(s.Account.Name + " enters room " + room.Id);
            Send(s, RoomRecord(new Msg(0x6004), room, room.Tables.Length));
        }

        void LogoutRoom(Session s)
        {
            LeaveTable(s, false);
            int id = s.Room != null ? s.Room.Id : 0;
            if (s.Room != null) Log(s.Account.Name + " leaves room " + id);
            s.Room = null;
            Send(s, new Msg(0x6005).U16(id).U16(0));
        }

        void TableList(Session s, int roomId, int count)
        {
            var room = FindRoom(roomId);
            int n = room == null ? 0 : Math.Min(count, room.Tables.Length);
            var m = new Msg(0x6006).U16(roomId).U16(n);
            for (int i = 0; i < n; i++)
            {
                var t = room.Tables[i];
                var seated = t.Seated.ToList();
                m.U16(t.Id).U16(seated.Count);
                foreach (var o in seated) SeatRecord(m, o);
            }
            Send(s, m);
        }

        void LoginTable(Session s, int tableId)
        {
            if (s.Room == null)
            {
                Log(s.Account.Name + " asked for a table outside any room");
                Send(s, new Msg(0x6007, 1).Bytes(new byte[93]));
                return;
            }
            LeaveTable(s, false);
            Table t = null;
            if (tableId == 0) t = s.Room.Tables.FirstOrDefault(x => x.Seated.Count() < 6);
            else
            {
                var want = s.Room.Tables.FirstOrDefault(x => x.Id == tableId);
                if (want != null && want.Seated.Count() < 6) t = want;
            }
            if (t == null)
            {
                Log(s.Account.Name + " found no free chair (room " + s.Room.Id + ", table " + tableId + ")");
                Send(s, new Msg(0x6007, ErrTableFull).Bytes(new byte[93]));
                return;
            }
            int chair = 1;
            while (t.Chairs[chair] != null) chair++;
            t.Chairs[chair] = s;
            s.Table = t; s.Chair = chair;
            Array.Clear(s.Stake, 0, 15);
            var now = DateTime.UtcNow;
            if (t.Phase == Phase.Idle) { t.Phase = Phase.Wait; t.Deadline = now.AddSeconds(opt.StartDelaySeconds); }
            Log(s.Account.Name + " sits at room " + t.Room.Id + " table " + t.Id + " chair " + chair);

            var m = new Msg(0x6007).U16(t.Room.Id).U16(t.Id).U16(chair).U16(0).U32((uint)SecondsToNextBegin(t, now));
            for (int i = 0; i < 10; i++)
            {
                int k = t.History.Count - 10 + i;
                m.Bytes(k >= 0 ? t.History[k] : new byte[4]);
            }
            m.Bytes(t.Rates).Bytes(t.Lights).U8(t.AnimalPos).U8(t.LightPos);
            Send(s, m);

            var all = new Msg(0xB007).U32((uint)t.Seated.Count());
            foreach (var o in t.Seated) SeatRecord(all, o);
            Send(s, all);
            var me = SeatRecord(new Msg(0xB007).U32(1u), s);
            foreach (var o in t.Seated) if (o != s) Send(o, me);

            if (t.Phase == Phase.Betting)
            {
                t.Recipients.Add(s);
                Send(s, BeginRound(t, s, Remaining(t, now)));
            }
        }

        static Msg SeatRecord(Msg m, Session o)
        {
            return m.U32(o.Account.UserId).U16(o.Chair).U8(o.Account.Sex).U8(0).Str(Nick(o.Account));
        }

        // Unseats the user (refunding a stake not yet settled), tells the others; replies 0x6008 if asked.
        void LeaveTable(Session s, bool reply)
        {
            var t = s.Table;
            int chair = s.Chair;
            if (t != null)
            {
                long refund = s.Stake.Sum();
                if (refund > 0 && s.Account != null) s.Account.Gold += refund;
                Array.Clear(s.Stake, 0, 15);
                t.Chairs[chair] = null;
                t.Recipients.Remove(s);
                s.Table = null; s.Chair = 0;
                if (s.Account != null)
                {
                    Log(s.Account.Name + " leaves room " + t.Room.Id + " table " + t.Id + (refund > 0 ? ", refund " + refund : ""));
                    if (refund > 0)
                        foreach (var o in t.Seated) Send(o, NtyPay(t, s));
                    foreach (var o in t.Seated) Send(o, new Msg(0xB008).U32(s.Account.UserId).U16(t.Id).U16(chair));
                }
                if (!t.Seated.Any()) { t.Phase = Phase.Idle; t.Recipients.Clear(); }
            }
            if (reply && s.Account != null)
                Send(s, new Msg(0x6008).U16(t != null ? t.Id : 0).U16(chair).I32(s.Account.Gold).I32(s.Account.Money).I32(s.Account.Reward));
        }

        // ---- rounds ----

        void TickLoop()
        {
            while (running)
            {
                Thread.Sleep(100);
                lock (store.Sync)
                {
                    var now = DateTime.UtcNow;
                    foreach (var r in rooms)
                        foreach (var t in r.Tables)
                        {
                            if (t.Phase == Phase.Idle || now < t.Deadline) continue;
                            if (!t.Seated.Any()) { t.Phase = Phase.Idle; continue; }
                            if (t.Phase == Phase.Wait) StartBetting(t, now);
                            else if (t.Phase == Phase.Betting) EndRound(t, now);
                            else { t.Phase = Phase.Wait; t.Deadline = now.AddSeconds(opt.WaitSeconds); }
                        }
                }
            }
        }

        static int Remaining(Table t, DateTime now) { return Math.Max(0, (int)Math.Ceiling((t.Deadline - now).TotalSeconds)); }

        int SecondsToNextBegin(Table t, DateTime now)
        {
            int rem = Remaining(t, now);
            switch (t.Phase)
            {
                case Phase.Betting: return rem + opt.ResultSeconds + opt.WaitSeconds;
                case Phase.Result: return rem + opt.WaitSeconds;
                case Phase.Wait: return rem;
                default: return opt.StartDelaySeconds;
            }
        }

        // New rates (slots 0..11 by colour row, 12..14 = 2/8/2) and 24 shuffled lights, as LocalServer lays them out.
        void NewLayout(Table t)
        {
            var pos = new[] { 0, 1, 2 }.OrderBy(x => rnd.Next()).ToArray(); // row per colour (red, green, yellow)
            int cp = rnd.Next(4), cp2 = rnd.Next(3);
            var rates = new byte[15];
            var lights = new List<byte>();
            for (int c = 0; c < 3; c++)
            {
                for (int a = 0; a < 4; a++) rates[c * 4 + a] = AnimalTable[cp2, pos[c], a];
                for (int k = 0; k < ColorTable[cp, pos[c]]; k++) lights.Add((byte)(c + 1));
            }
            rates[12] = 2; rates[13] = 8; rates[14] = 2;
            var arr = lights.ToArray();
            for (int i = arr.Length - 1; i > 0; i--) { int j = rnd.Next(i + 1); var x = arr[i]; arr[i] = arr[j]; arr[j] = x; }
            t.Rates = rates; t.Lights = arr;
        }

        long[] Totals(Table t)
        {
            var tot = new long[15];
            foreach (var o in t.Seated) for (int i = 0; i < 15; i++) tot[i] += o.Stake[i];
            return tot;
        }

        Msg BeginRound(Table t, Session s, int timeout)
        {
            var a = s.Account;
            var tot = Totals(t);
            var m = new Msg(0x6012).U32(a.Gold).U32(a.Money).U32(a.Reward).U32((uint)timeout);
            for (int i = 0; i < 15; i++) m.U32(tot[i]);
            for (int i = 0; i < 15; i++) m.U32(tot[i]);
            return m.Bytes(t.Rates).Bytes(t.Lights);
        }

        void StartBetting(Table t, DateTime now)
        {
            NewLayout(t);
            t.Phase = Phase.Betting;
            t.Deadline = now.AddSeconds(opt.BettingSeconds);
            t.Recipients.Clear();
            foreach (var o in t.Seated)
            {
                Array.Clear(o.Stake, 0, 15);
                t.Recipients.Add(o);
                Send(o, BeginRound(t, o, opt.BettingSeconds));
            }
            Log("room " + t.Room.Id + " table " + t.Id + ": betting " + opt.BettingSeconds + " s, rates " + string.Join(",", t.Rates)
                + ", lights " + string.Concat(t.Lights.Select(x => "RGY"[x - 1])));
        }

        void EndRound(Table t, DateTime now)
        {
            int apos = rnd.Next(24) + 1, lpos = rnd.Next(24) + 1;
            int animal = AnimalOrders[apos - 1], color = t.Lights[lpos - 1];
            int z = rnd.Next(100), zhx = z < 46 ? 1 : z < 54 ? 2 : 3;
            int idx = (color - 1) * 4 + (animal - 1);

            var results = new List<uint[]>();
            foreach (var o in t.Seated)
            {
                long pay = o.Stake.Sum();
                if (pay == 0) continue;
                long win = o.Stake[idx] * t.Rates[idx] + o.Stake[11 + zhx] * t.Rates[11 + zhx];
                var a = o.Account;
                a.Gold += win;
                if (win > pay) a.Win++; else if (win < pay) a.Lost++; else a.Tie++;
                if (win - pay > a.MaxWin) a.MaxWin = win - pay;
                a.Exp++;
                Array.Clear(o.Stake, 0, 15);
                results.Add(new[] { a.UserId, (uint)Math.Min(pay, uint.MaxValue), (uint)Math.Min(win, uint.MaxValue) });
                Log("  " + a.Name + " paid " + pay + ", won " + win + ", gold now " + a.Gold);
            }

            var m = new Msg(0x6013).U32((uint)(opt.ResultSeconds + opt.WaitSeconds)).U32(0u).U8(1).U8(zhx);
            m.Bytes(new byte[] { (byte)animal, 0, 0, 0, 0, 0, 0, 0 }).Bytes(new byte[] { (byte)color, 0, 0, 0, 0, 0, 0, 0 });
            m.Bytes(new byte[] { (byte)apos, 0, 0, 0, 0, 0, 0, 0 }).Bytes(new byte[] { (byte)lpos, 0, 0, 0, 0, 0, 0, 0 });
            m.U16(results.Count);
            foreach (var e in results) m.U32(e[0]).U32(e[1]).U32(e[2]);
            foreach (var o in t.Seated) if (t.Recipients.Contains(o)) Send(o, m);
            t.Recipients.Clear();

            t.History.Add(new byte[] { 1, (byte)zhx, (byte)animal, (byte)color });
            if (t.History.Count > 10) t.History.RemoveAt(0);
            t.AnimalPos = apos; t.LightPos = lpos;
            t.Phase = Phase.Result;
            t.Deadline = now.AddSeconds(opt.ResultSeconds);
            Log("room " + t.Room.Id + " table " + t.Id + ": result " + new[] { "", "rabbit", "monkey", "panda", "lion" }[animal] + "@" + apos
                + " " + new[] { "", "red", "green", "yellow" }[color] + "@" + lpos + " (slot " + (idx + 1) + " x" + t.Rates[idx] + "), "
                + new[] { "", "zhuang", "he", "xian" }[zhx] + ", " + results.Count + " bettor(s)");
        }

        // ---- bets ----

        Msg AckPay(Table t, Session s)
        {
            var a = s.Account;
            return Stakes(new Msg(0x600F).U32(a.Gold).U32(a.Money).U32(a.Reward), t, s);
        }

        Msg NtyPay(Table t, Session s)
        {
            var a = s.Account;
            return Stakes(new Msg(0xB00F).U32(a.UserId).I32(a.Gold).I32(a.Money).I32(a.Reward), t, s);
        }

        // The bettor's own stakes, then the table totals twice (both pay messages end this way).
        Msg Stakes(Msg m, Table t, Session s)
        {
            var tot = Totals(t);
            for (int i = 0; i < 15; i++) m.U32(s.Stake[i]);
            for (int i = 0; i < 15; i++) m.U32(tot[i]);
            for (int i = 0; i < 15; i++) m.U32(tot[i]);
            return m;
        }

        void AfterBet(Session s)
        {
            var t = s.Table;
            Send(s, AckPay(t, s));
            var nty = NtyPay(t, s);
            foreach (var o in t.Seated) if (o != s) Send(o, nty);
        }

        void PayGame(Session s, uint slot, uint chip)
        {
            var t = s.Table;
            var a = s.Account;
            if (t == null || t.Phase != Phase.Betting) return;
            if (slot < 1 || slot > 15 || chip == 0 || chip > a.Gold) return;
            if (s.Stake[slot - 1] >= t.Room.MaxPay * t.Room.Rate) return;
            a.Gold -= chip;
            s.Stake[slot - 1] += chip;
            Log(a.Name + " bets " + chip + " on slot " + slot + ", gold now " + a.Gold);
            AfterBet(s);
        }

        void PayGameEx(Session s, long[] v)
        {
            var t = s.Table;
            var a = s.Account;
            if (t == null || t.Phase != Phase.Betting) return;
            long old = s.Stake.Sum(), now = v.Sum();
            if (now > a.Gold + old) return;
            a.Gold += old - now;
            Array.Copy(v, s.Stake, 15);
            Log(a.Name + " sets stake to [" + string.Join(",", v) + "], gold now " + a.Gold);
            AfterBet(s);
        }

        // ---- alms, avatar ----

        void Alms(Session s)
        {
            var a = s.Account;
            var now = DateTime.UtcNow;
            // The cooldown first: a grant lifts gold over the threshold, so checked later it would never show.
            double since = (now - a.LastAlms).TotalSeconds;
            if (since < opt.AlmsCooldownSeconds)
            {
                uint left = (uint)Math.Ceiling(opt.AlmsCooldownSeconds - since);
                Log(a.Name + " alms refused: " + left + " s cooldown left");
                Send(s, new Msg(0x6009, 1).U32(0u).U32(left));
                return;
            }
            if (a.Gold >= opt.AlmsThreshold)
            {
                Log(a.Name + " alms refused: gold " + a.Gold);
                Send(s, new Msg(0x6009, 30).U32(0u).U32(0u));
                return;
            }
            a.Gold += opt.AlmsGrant;
            a.LastAlms = now;
            Log(a.Name + " gets alms " + opt.AlmsGrant + ", gold now " + a.Gold);
            Send(s, new Msg(0x6009).U32(opt.AlmsGrant).U32((uint)opt.AlmsCooldownSeconds));
            Send(s, Currency(a));
        }

        void ChangeAvatar(Session s, int sex, int avatar)
        {
            if (sex != avatar || sex > 1)
            {
                Send(s, new Msg(0x600A, 1).U8(sex).U8(avatar));
                return;
            }
            s.Account.Sex = sex;
            Log(s.Account.Name + " changes avatar to " + sex);
            Send(s, new Msg(0x600A).U8(sex).U8(avatar));
        }
    }
}
