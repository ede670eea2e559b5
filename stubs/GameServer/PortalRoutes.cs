// Stand-in for the game's web portal (see shared/portal.md), not the real portal.
// The routes of portal.md §0: answers are computed from the request and the account store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    public sealed partial class Portal
    {
        // Same string as NetService.REGISTRATION_PUBLIC_KEY in src/NetService.cs.
        const string RegistrationKey = "<registration-key>";
        const int SmsPerDay = 3;          // bind-phone codes per account (map text 1013)
        const int FindSmsPerDay = 5;      // find-password codes per account (answered 1002)
        const int FeedbackPerDay = 3;     // map text 1002
        static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(10);

        // Settings from the command line (unknown arguments are left to the rest of the program).
        string offeredVersion = "1.0.0";
        /// <summary>The version Version.txt offers (--version); settable while running.</summary>
        public string OfferedVersion { get { return offeredVersion; } set { offeredVersion = value; } }
        string updateUrl = "";
        string updateNote = "";
        bool forceUpdate;
        int payOpen = 1;
        string hotline = "客服电话：400-123-4567";

        sealed class Code { public string Phone, Value; public DateTime Issued; public bool Verified; }
        sealed class Msg { public uint Id; public string ListTitle, Title, Text, Created; public bool Read; }
        sealed class News { public string Id, Title, Created, Content; }

        // All guarded by store.Sync.
        readonly Dictionary<string, Code> findCodes = new Dictionary<string, Code>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<uint, Code> bindCodes = new Dictionary<uint, Code>();
        readonly Dictionary<string, List<DateTime>> sent = new Dictionary<string, List<DateTime>>();
        readonly Dictionary<uint, List<Msg>> messages = new Dictionary<uint, List<Msg>>();
        readonly List<News> news = new List<News>();
        uint nextMessageId = 1;

        void ReadArgs(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string name = args[i], value = null;
                int eq = name.IndexOf('=');
                if (name.StartsWith("--") && eq > 0) { value = name.Substring(eq + 1); name = name.Substring(0, eq); }
                Func<string> next = () => value ?? (i + 1 < args.Length ? args[++i] : "");
                switch (name)
                {
                    case "--version": offeredVersion = next(); break;
                    case "--update-url": updateUrl = next(); break;
                    case "--update-note": updateNote = next(); break;
                    case "--force-update": forceUpdate = true; break;
                    case "--hotline": hotline = next(); break;
                    case "--pay-open": int.TryParse(next(), out payOpen); break;
                }
            }

            var today = DateTime.Now.Date;
            news.Add(new News { Id = "3", Title = "新版本上线公告", Created = today.ToString("yyyy-MM-dd"),
                Content = "游戏版本 " + offeredVersion + " 已上线。\n新增每日免费金币，金币不足时可在主页领取。" });
            news.Add(new News { Id = "2", Title = "系统维护通知", Created = today.AddDays(-3).ToString("yyyy-MM-dd"),
                Content = "服务器将于每周二凌晨 2:00-4:00 例行维护。\n维护期间无法登录，敬请谅解。" });
            news.Add(new News { Id = "1", Title = "绑定手机送好礼", Created = today.AddDays(-7).ToString("yyyy-MM-dd"),
                Content = "在个人资料页绑定手机后，可用短信验证码找回密码。\n客服电话见充值页面。" });
        }

        string Route(Request r, out string contentType)
        {
            contentType = "application/json; charset=utf-8";
            string path = r.Path.TrimEnd('/').ToLowerInvariant();
            bool post = r.Method == "POST";
            lock (store.Sync)
            {
                switch (path)
                {
                    case "/default/imobileuser/register":
                        contentType = "text/plain; charset=utf-8";
                        return Register(r).ToString(CultureInfo.InvariantCulture);
                    case "/forest/slwhmobilerank.txt": return Ranking();
                    case "/default/mobilenews/index": return Announcements();
                    case "/default/mobilemessage/index": return Messages(r);
                    case "/default/mobilemessage/detail": return Status(MarkRead(r));
                    case "/default/imobileuser/mobile": return Status(post ? BindPhone(r) : BindStatus(r));
                    case "/default/imobileuser/mobilecode": return Status(BindCode(r));
                    case "/applestore/appsuggestion/addsuggestions": return Status(Feedback(r));
                    case "/default/imobileuser/modifypwd": return Status(ChangePassword(r));
                    case "/default/imobileuser/getpassword": return BindInfo(r);
                    case "/default/imobileuser/getpasswordbyemail": return Status(FindByEmail(r));
                    case "/default/imobileuser/getpasswordbycellphone": return Status(post ? VerifyFindCode(r) : SendFindCode(r));
                    case "/default/imobileuser/resetpassword": return Status(ResetPassword(r));
                    case "/default/imobileuser/getuserinfo": return UserInfo(r);
                    case "/forest/version.txt": return VersionFile();
                    case "/forest/info.txt": return Obj("is_open", payOpen, "pay_info", Esc(hotline));
                }
            }
            // Web-view pages (shop, pay, reward mall, more games) and anything else: a plain page.
            contentType = "text/html; charset=utf-8";
            return Page("Portal stand-in: " + r.Path);
        }

        // ---- 2.1 registration: plain-text code ----
        int Register(Request r)
        {
            string user = r["username"], nick = r["nick"], pwd = r["password"], confirm = r["confirmpassword"];
            string expected = Md5(string.Format("{0}/{1}/{2}/{3}/{4}/{5}", user, nick, pwd, r["mobile_misid"], r["type"], RegistrationKey));
            if (!string.Equals(r["token"], expected, StringComparison.OrdinalIgnoreCase)) return 3002;

            if (user.Length == 0) return 1001;
            if (user.Length < 5 || user.Length > 20) return 1003;
            if (char.IsDigit(user[0])) return 1004;
            if (!user.All(IsAsciiLetterOrDigit)) return 1005;
            if (store.Find(user) != null) return 1002;

            if (pwd.Length == 0) return 1008;
            if (pwd.Length < 6) return 1006;
            if (pwd.Length > 16) return 1007;
            if (confirm.Length == 0) return 1010;
            if (confirm != pwd) return 1009;

            if (nick.Length == 0) return 2001;
            int width = nick.Sum(c => IsChinese(c) ? 2 : 1);   // a Chinese character counts as two
            if (width < 5 || width > 20) return 2003;
            if (char.IsDigit(nick[0])) return 2004;
            if (!nick.All(c => IsAsciiLetterOrDigit(c) || IsChinese(c))) return 2005;
            if (string.Equals(nick, user, StringComparison.OrdinalIgnoreCase)) return 2006;
            if (store.All.Any(a => string.Equals(a.Nick, nick, StringComparison.OrdinalIgnoreCase))) return 2002;

            var acc = store.Add(user, pwd, nick);
            if (acc == null) return 3005;
            Console.WriteLine("[portal] registered {0} (uid {1}, nick {2})", acc.Name, acc.UserId, acc.Nick);
            return 1000;
        }

        // ---- 2.2 ranking from the account store, best first ----
        string Ranking()
        {
            return Obj(
                "golds", new Raw(RankRows("golds", a => a.Gold)),
                "grade", new Raw(RankRows("grade", a => a.Level)),
                "coupons", new Raw(RankRows("coupons", a => a.Reward)));
        }

        string RankRows(string key, Func<Account, long> value)
        {
            var rows = store.All.OrderByDescending(value).ThenBy(a => a.UserId).Take(20)
                .Select(a => Obj("uid", a.UserId.ToString(), "nick", Esc(a.Nick), key, value(a).ToString()));
            return Arr(rows);
        }

        // ---- 2.3 announcements ----
        string Announcements()
        {
            return Obj("status", "1000", "lists", new Raw(Arr(news.Select(n =>
                Obj("aid", n.Id, "title", Esc(n.Title), "created", n.Created, "content", Esc(n.Content))))));
        }

        // ---- 2.4 / 2.5 messages per user ----
        string Messages(Request r)
        {
            uint uid = Uid(r);
            if (uid == 0) return Obj("status", "1000");           // not logged in: no messages
            var acc = store.Find(uid);
            if (acc == null) return Status(1001);
            var list = MessagesOf(acc);
            return Obj("status", "1000", "lists", new Raw(Arr(list.Select(m => Obj(
                "mid", m.Id.ToString(), "title_list", Esc(m.ListTitle), "title", Esc(m.Title),
                "message", Esc(m.Text), "created", m.Created, "m_status", m.Read ? "1" : "0")))));
        }

        List<Msg> MessagesOf(Account acc)
        {
            List<Msg> list;
            if (messages.TryGetValue(acc.UserId, out list)) return list;
            var now = DateTime.Now;
            Func<int, string> ago = h => now.AddHours(-h).ToString("yyyy-MM-dd HH:mm:ss");
            list = new List<Msg>
            {
                new Msg { ListTitle = "欢迎加入游戏", Title = "系统消息", Created = ago(0),
                    Text = string.Format("亲爱的{0}，欢迎来到动物乐园！\n您的账号：{1}\n当前金币：{2}\n祝您游戏愉快！", acc.Nick, acc.Name, acc.Gold) },
                new Msg { ListTitle = "免费金币说明", Title = "系统消息", Created = ago(5),
                    Text = "金币不足时，可在主页领取免费金币。\n每次领取后需要等待一段时间才能再次领取。" },
                new Msg { ListTitle = "账号安全提醒", Title = "客服中心", Created = ago(26),
                    Text = acc.Phone.Length > 0
                        ? "您的账号已绑定手机 " + Mask(acc.Phone) + "，可用短信验证码找回密码。"
                        : "您的账号尚未绑定手机。\n在个人资料页绑定手机后，可用短信验证码找回密码。" },
            };
            foreach (var m in list) m.Id = nextMessageId++;
            messages[acc.UserId] = list;
            return list;
        }

        int MarkRead(Request r)
        {
            var acc = store.Find(Uid(r));
            if (acc == null) return 1001;
            uint id;
            uint.TryParse(r["id"], out id);
            var m = MessagesOf(acc).FirstOrDefault(x => x.Id == id);
            if (m == null) return 1002;
            m.Read = true;
            return 1000;
        }

        // ---- 2.6 - 2.8 bind phone ----
        Account UserOf(Request r) { return store.Find(Uid(r)); }

        int BindStatus(Request r)
        {
            var acc = UserOf(r);
            if (acc == null) return 1001;
            string name = r["username"];
            if (name.Length > 0 && !string.Equals(name, acc.Name, StringComparison.OrdinalIgnoreCase)) return 1001;
            return acc.Phone.Length > 0 ? 2001 : 1000;
        }

        int BindCode(Request r)
        {
            var acc = UserOf(r);
            if (acc == null) return 1001;
            if (acc.Phone.Length > 0) return 2001;
            string phone = r["cellphone"].Trim();
            if (phone.Length == 0) return 2002;
            if (!IsPhone(phone)) return 2004;
            if (PhoneOwner(phone, acc) != null) return 2003;
            if (!CountSend("bind:" + acc.UserId, SmsPerDay)) return 1013;
            var code = new Code { Phone = phone, Value = NewCode(), Issued = DateTime.UtcNow };
            bindCodes[acc.UserId] = code;
            Console.WriteLine("[portal] SMS to {0}: bind-phone code {1} for {2} (uid {3})", phone, code.Value, acc.Name, acc.UserId);
            return 1000;
        }

        int BindPhone(Request r)
        {
            var acc = UserOf(r);
            if (acc == null) return 1001;
            if (acc.Phone.Length > 0) return 2001;
            string phone = r["cellphone"].Trim(), vcode = r["vcode"].Trim();
            if (phone.Length == 0) return 2002;
            if (vcode.Length == 0) return 2005;
            Code code;
            if (!bindCodes.TryGetValue(acc.UserId, out code) || code.Phone != phone || code.Value != vcode
                || DateTime.UtcNow - code.Issued > CodeLifetime) return 2006;
            if (PhoneOwner(phone, acc) != null) return 2003;
            bindCodes.Remove(acc.UserId);
            acc.Phone = phone;
            Console.WriteLine("[portal] {0} (uid {1}) bound phone {2}", acc.Name, acc.UserId, phone);
            return 1000;
        }

        // ---- 2.9 feedback ----
        int Feedback(Request r)
        {
            string content = r["content"].Trim();
            if (content.Length == 0) return 1001;
            string who = Uid(r) != 0 ? "uid " + Uid(r) : "device " + r["mobile_misid"];
            if (!CountSend("feedback:" + who, FeedbackPerDay)) return 1002;
            Console.WriteLine("[portal] feedback from {0} ({1}), phone '{2}': {3}", who, r["username"], r["mobile"], content);
            return 1000;   // not the map's 0: see portal.md §6 G5
        }

        // ---- 2.10 change password ----
        int ChangePassword(Request r)
        {
            var acc = UserOf(r);
            if (acc == null) return 1001;
            string old = r["oldpwd"], pwd = r["newpwd"], confirm = r["confirmpwd"];
            if (old.Length == 0) return 3001;
            if (pwd.Length == 0) return 2002;   // the client maps 2002, not 3002, to 请输入新密码
            if (pwd.Length < 6) return 3003;
            if (pwd.Length > 16) return 3004;
            if (confirm.Length == 0) return 3005;
            if (confirm != pwd) return 3006;
            if (old != acc.Password) return 3008;
            acc.Password = pwd;
            Console.WriteLine("[portal] {0} (uid {1}) changed password", acc.Name, acc.UserId);
            return 1000;
        }

        // ---- 2.11 - 2.15 find password ----
        string BindInfo(Request r)
        {
            var acc = store.Find(r["username"].Trim());
            if (acc == null) return Status(1001);
            return Obj("status", "1000",
                "email_valid", acc.Email.Length > 0 ? "1" : "0", "email", acc.Email,
                "cellphone_valid", acc.Phone.Length > 0 ? "1" : "0", "cellphone", acc.Phone);
        }

        int FindByEmail(Request r)
        {
            var acc = store.Find(r["username"].Trim());
            if (acc == null) return 1001;
            if (acc.Email.Length == 0) return 1003;
            if (!CountSend("mail:" + acc.UserId, FindSmsPerDay)) return 1002;
            Console.WriteLine("[portal] e-mail to {0}: password help for account {1} (find it back by SMS or ask the hotline)", acc.Email, acc.Name);
            return 1000;
        }

        int SendFindCode(Request r)
        {
            var acc = store.Find(r["username"].Trim());
            if (acc == null) return 1001;
            if (acc.Phone.Length == 0) return 1004;
            if (!CountSend("find:" + acc.UserId, FindSmsPerDay)) return 1002;
            var code = new Code { Phone = acc.Phone, Value = NewCode(), Issued = DateTime.UtcNow };
            findCodes[acc.Name] = code;
            Console.WriteLine("[portal] SMS to {0}: find-password code {1} for {2}", acc.Phone, code.Value, acc.Name);
            return 1000;
        }

        int VerifyFindCode(Request r)
        {
            var acc = store.Find(r["username"].Trim());
            if (acc == null) return 1001;
            Code code;
            if (!findCodes.TryGetValue(acc.Name, out code) || code.Verified || code.Value != r["vcode"].Trim()
                || DateTime.UtcNow - code.Issued > CodeLifetime) return 1005;
            code.Verified = true;
            code.Issued = DateTime.UtcNow;   // the reset must follow within the code lifetime
            return 1000;
        }

        int ResetPassword(Request r)
        {
            var acc = store.Find(r["username"].Trim());
            if (acc == null) return 1001;
            Code code;
            if (r["password_method"] != "sms" || !findCodes.TryGetValue(acc.Name, out code) || !code.Verified
                || DateTime.UtcNow - code.Issued > CodeLifetime) return 1002;
            string pwd = r["password"], confirm = r["confirmpassword"];
            if (pwd.Length == 0) return 1012;
            if (pwd.Length < 6) return 1008;
            if (pwd.Length > 16) return 1009;
            if (confirm.Length == 0) return 1010;
            if (confirm != pwd) return 1011;
            acc.Password = pwd;
            findCodes.Remove(acc.Name);
            Console.WriteLine("[portal] {0} (uid {1}) reset password by SMS", acc.Name, acc.UserId);
            return 1000;
        }

        // ---- 2.16 user info ----
        string UserInfo(Request r)
        {
            var acc = store.Find(Uid(r));
            if (acc == null) return Status(4001);
            return Obj("status", "1000", "userinfo", new Raw(Obj(
                "username", acc.Name, "nick_user", Esc(acc.Nick), "golds", acc.Gold.ToString(),
                "money", acc.Money.ToString(), "coupons", acc.Reward.ToString(), "grade_value", acc.Level.ToString(),
                "i0", acc.Win.ToString(), "i1", acc.Tie.ToString(), "i2", acc.Lost.ToString(), "i3", acc.MaxWin.ToString())));
        }

        // ---- 2.17 Version.txt: one entry per platform the client may look for ----
        string VersionFile()
        {
            var rows = new[] { "Android", "IOS", "PC" }.Select(p => Obj(
                "platform", p, "version", offeredVersion, "force", forceUpdate,
                "url", updateUrl.Length > 0 ? updateUrl : "http://m.games.example/download/forest-" + offeredVersion + ".apk",
                "description", Esc(updateNote.Length > 0 ? updateNote : "发现新版本 " + offeredVersion + "\n请下载更新后继续游戏。")));
            return Obj("Version", new Raw(Arr(rows)));
        }

        // ---- helpers ----
        static uint Uid(Request r)
        {
            uint uid;
            return uint.TryParse(r["uid"].Trim(), out uid) ? uid : 0;
        }

        Account PhoneOwner(string phone, Account except)
        {
            return store.All.FirstOrDefault(a => a != except && a.Phone == phone);
        }

        // Counts one more send under key; false when the day's limit is reached.
        bool CountSend(string key, int perDay)
        {
            List<DateTime> times;
            if (!sent.TryGetValue(key, out times)) sent[key] = times = new List<DateTime>();
            var now = DateTime.UtcNow;
            times.RemoveAll(t => now - t > TimeSpan.FromDays(1));
            if (times.Count >= perDay) return false;
            times.Add(now);
            return true;
        }

        static string NewCode() { return Random.Shared.Next(0, 1000000).ToString("D6"); }
        static bool IsPhone(string s) { return s.Length == 11 && s.All(c => c >= '0' && c <= '9'); }
        static bool IsAsciiLetterOrDigit(char c) { return c < 128 && char.IsLetterOrDigit(c); }
        static bool IsChinese(char c) { return c >= '\u4e00' && c <= '\u9fff'; }
        static string Mask(string phone)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < phone.Length; i++) sb.Append(i >= 4 && i <= 7 ? '*' : phone[i]);
            return sb.ToString();
        }

        // Lower-case hex MD5 of the UTF-8 text (registration tokens; the TCP login's password hash).
        internal static string Md5(string s)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(s)));
        }

        // Free text for fields the client passes through WWW.UnEscapeURL: every byte outside
        // A-Z a-z 0-9 - _ . ~ percent-encoded (UTF-8).
        static string Esc(string s) { return Uri.EscapeDataString(s ?? ""); }

        static string Status(int code) { return Obj("status", code.ToString(CultureInfo.InvariantCulture)); }

        // Compact JSON: strings as strings, bool/int as bare literals, Raw as already-built JSON.
        sealed class Raw { public readonly string Text; public Raw(string t) { Text = t; } }

        static string Obj(params object[] kv)
        {
            var sb = new StringBuilder("{");
            for (int i = 0; i + 1 < kv.Length; i += 2)
            {
                if (i > 0) sb.Append(',');
                sb.Append(Str((string)kv[i])).Append(':').Append(Value(kv[i + 1]));
            }
            return sb.Append('}').ToString();
        }

        static string Arr(IEnumerable<string> items) { return "[" + string.Join(",", items) + "]"; }

        static string Value(object v)
        {
            if (v is Raw) return ((Raw)v).Text;
            if (v is bool) return (bool)v ? "true" : "false";
            if (v is int) return ((int)v).ToString(CultureInfo.InvariantCulture);
            return Str(v == null ? "" : v.ToString());
        }

        static string Str(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append("\\n");
                else if (c == '\r') sb.Append("\\r");
                else if (c == '\t') sb.Append("\\t");
                else if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }
}
