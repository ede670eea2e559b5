// Stand-in for the game server's account storage (see shared/DESIGN.md), not the real server.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    public sealed class Account
    {
        public uint UserId;
        public string Name;
        public string Password; // plain; TCP login compares lower-hex MD5(UTF8(Password + "USER_PWD_KEY_PLACEHOLDER"))
        public string Nick;
        public int Sex; // 0/1, also the avatar
        public long Gold, Money, Reward;
        public uint Win, Lost, Tie, Level, Exp;
        public long MaxWin;
        public DateTime LastAlms;
        public string Email = "", Phone = "";
    }

    // Accounts file: one account per line, fields separated by '|':
    //   userId|name|password|nick|sex|gold|money|email|phone
    // Blank lines and lines starting with '#' are ignored.
    public sealed class AccountStore
    {
        public const long StartGold = 10000;
        public readonly object Sync = new object();
        readonly List<Account> list = new List<Account>();
        uint nextId = 10001;

        public List<Account> All { get { return list; } }

        public static AccountStore Load(string path)
        {
            var store = new AccountStore();
            if (path == null || !File.Exists(path)) return store;
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var f = line.Split('|');
                if (f.Length < 4) continue;
                var a = new Account
                {
                    UserId = uint.Parse(f[0]),
                    Name = f[1],
                    Password = f[2],
                    Nick = f[3],
                    Sex = f.Length > 4 ? int.Parse(f[4]) : 0,
                    Gold = f.Length > 5 ? long.Parse(f[5]) : StartGold,
                    Money = f.Length > 6 ? long.Parse(f[6]) : 0,
                    Email = f.Length > 7 ? f[7] : "",
                    Phone = f.Length > 8 ? f[8] : "",
                    Level = 1,
                };
                store.list.Add(a);
                if (a.UserId >= store.nextId) store.nextId = a.UserId + 1;
            }
            return store;
        }

        public Account Find(string name)
        {
            if (name == null) return null;
            foreach (var a in list)
                if (string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)) return a;
            return null;
        }

        public Account Find(uint userId)
        {
            foreach (var a in list)
                if (a.UserId == userId) return a;
            return null;
        }

        // Returns null if the name is taken.
        public Account Add(string name, string password, string nick)
        {
            if (Find(name) != null) return null;
            var a = new Account
            {
                UserId = nextId++,
                Name = name,
                Password = password,
                Nick = string.IsNullOrEmpty(nick) ? name : nick,
                Gold = StartGold,
                Level = 1,
            };
            list.Add(a);
            return a;
        }
    }
}
