// Stand-in for the game's web portal (see shared/portal.md), not the real portal.
// A small HTTP/1.1 server on a TcpListener: the client reaches it as a proxy (http_proxy), so
// requests may carry an absolute URL; routing is by path and method, any Host is accepted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public sealed partial class Portal
    {
        readonly AccountStore store;
        TcpListener listener;
        volatile bool running;

        public Portal(AccountStore store, string[] args)
        {
            this.store = store;
            ReadArgs(args ?? new string[0]);
        }

        public void Start(string host, int port)
        {
            listener = new TcpListener(IPAddress.Parse(host), port);
            listener.Start();
            running = true;
            new Thread(AcceptLoop) { IsBackground = true, Name = "portal" }.Start();
            Console.WriteLine("[portal] listening on http://{0}:{1}/ (offered version {2})", host, port, offeredVersion);
        }

        public void Stop()
        {
            running = false;
            try { listener?.Stop(); } catch (Exception) { }
        }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { if (!running) return; continue; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        sealed class Request
        {
            public string Method, Path;
            public Dictionary<string, string> Query = new Dictionary<string, string>();
            public Dictionary<string, string> Form = new Dictionary<string, string>();

            // Query first, then form: a field may come either way.
            public string this[string key]
            {
                get
                {
                    string v;
                    if (Form.TryGetValue(key, out v)) return v;
                    if (Query.TryGetValue(key, out v)) return v;
                    return "";
                }
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    while (running)
                    {
                        var head = ReadHead(stream);
                        if (head == null) return;
                        var lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
                        var first = lines[0].Split(' ');
                        if (first.Length < 2) return;
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        for (int i = 1; i < lines.Length; i++)
                        {
                            int c = lines[i].IndexOf(':');
                            if (c > 0) headers[lines[i].Substring(0, c).Trim()] = lines[i].Substring(c + 1).Trim();
                        }
                        string v;
                        if (headers.TryGetValue("Expect", out v) && v.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                        {
                            var cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                            stream.Write(cont, 0, cont.Length);
                        }
                        int length = 0;
                        if (headers.TryGetValue("Content-Length", out v)) int.TryParse(v, out length);
                        var body = new byte[length];
                        stream.ReadExactly(body);   // a peer closing early ends the connection (EndOfStreamException)

                        var req = new Request { Method = first[0].ToUpperInvariant() };
                        string target = first[1];
                        int scheme = target.IndexOf("://", StringComparison.Ordinal);
                        if (scheme >= 0)
                        {
                            int slash = target.IndexOf('/', scheme + 3);
                            target = slash < 0 ? "/" : target.Substring(slash);
                        }
                        int q = target.IndexOf('?');
                        req.Path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
                        if (q >= 0) ParseFields(target.Substring(q + 1), req.Query, false);
                        if (length > 0) ParseFields(Encoding.UTF8.GetString(body), req.Form, true);

                        string contentType, text;
                        try { text = Route(req, out contentType); }
                        catch (Exception e)
                        {
                            Console.WriteLine("[portal] error on {0} {1}: {2}", req.Method, req.Path, e);
                            contentType = "text/html; charset=utf-8";
                            text = Page("Server error");
                        }
                        Console.WriteLine("[portal] {0} {1} -> {2}", req.Method, first[1], text.Length > 200 ? text.Substring(0, 200) + "..." : text);

                        bool close = first.Length < 3 || first[2] != "HTTP/1.1";
                        if (headers.TryGetValue("Connection", out v) || headers.TryGetValue("Proxy-Connection", out v))
                        {
                            if (v.Equals("close", StringComparison.OrdinalIgnoreCase)) close = true;
                            else if (v.Equals("keep-alive", StringComparison.OrdinalIgnoreCase)) close = false;
                        }
                        var payload = Encoding.UTF8.GetBytes(text); // no BOM
                        var header = Encoding.ASCII.GetBytes(string.Format(
                            "HTTP/1.1 200 OK\r\nContent-Type: {0}\r\nContent-Length: {1}\r\nCache-Control: no-cache\r\nConnection: {2}\r\n\r\n",
                            contentType, payload.Length, close ? "close" : "keep-alive"));
                        stream.Write(header, 0, header.Length);
                        if (req.Method != "HEAD") stream.Write(payload, 0, payload.Length);
                        stream.Flush();
                        if (close) return;
                    }
                }
                catch (IOException) { }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }
        }

        // Reads up to the blank line after the headers; null when the peer closed first.
        static string ReadHead(Stream s)
        {
            var buf = new List<byte>();
            while (true)
            {
                int b = s.ReadByte();
                if (b < 0) return null;
                buf.Add((byte)b);
                int n = buf.Count;
                if (n >= 4 && buf[n - 4] == '\r' && buf[n - 3] == '\n' && buf[n - 2] == '\r' && buf[n - 1] == '\n')
                {
                    var head = Encoding.UTF8.GetString(buf.ToArray(), 0, n - 4);
                    if (head.Length == 0) { buf.Clear(); continue; } // stray CRLF between requests
                    return head;
                }
                if (n > 65536) return null;
            }
        }

        // Form bodies turn '+' into a space; GET queries are built unescaped by the client, so a
        // '+' there is kept as it is.
        static void ParseFields(string s, Dictionary<string, string> into, bool plusIsSpace)
        {
            foreach (var pair in s.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq);
                string v = eq < 0 ? "" : pair.Substring(eq + 1);
                if (plusIsSpace) { k = k.Replace('+', ' '); v = v.Replace('+', ' '); }
                into[Uri.UnescapeDataString(k)] = Uri.UnescapeDataString(v);
            }
        }

        static string Page(string text)
        {
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(text) +
                   "</title></head><body><p>" + WebUtility.HtmlEncode(text) + "</p></body></html>";
        }
    }
}
