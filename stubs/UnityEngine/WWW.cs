// Stand-in for the Unity engine's WWW and WWWForm (UnityEngine): real HTTP through one HttpClient (which honours http_proxy), for this project's callers.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        // application/x-www-form-urlencoded, UTF-8, fields in the order added.
        public byte[] data
        {
            get
            {
                var parts = new List<string>();
                foreach (var f in mFields) parts.Add(WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
                return Encoding.UTF8.GetBytes(string.Join("&", parts));
            }
        }
    }

    public sealed class WWW
    {
        static readonly HttpClient sClient = new HttpClient();

        byte[] mBytes = new byte[0];
        string mError;
        volatile bool mDone;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            HttpRequestMessage request;
            if (form == null) request = new HttpRequestMessage(HttpMethod.Get, url);
            else
            {
                request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = new ByteArrayContent(form.data);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await sClient.SendAsync(request))
                {
                    mBytes = await response.Content.ReadAsByteArrayAsync();
                    int status = (int)response.StatusCode;
                    if (status >= 400) mError = status + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                mError = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
            }
            finally { mDone = true; }
        }

        public bool isDone { get { return mDone; } }
        /// <summary>
        /// Only 0 until the request ends, then 1. Unity's WWW reports fractional download progress
        /// in between.
        /// </summary>
        public float progress { get { return mDone ? 1f : 0f; } }
        public string error { get { return mDone ? mError : null; } }
        public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
        public string text { get { return mDone ? Encoding.UTF8.GetString(mBytes) : ""; } }
        public string data { get { return text; } }

        // Unchanged without '%' and '+'; otherwise raw non-ASCII characters become '?', '+' a space and %XX a byte, decoded as UTF-8.
        public static string UnEscapeURL(string s)
        {
            if (s == null || (s.IndexOf('%') < 0 && s.IndexOf('+') < 0)) return s;
            var bytes = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c > 127) bytes.Add((byte)'?');
                else if (c == '+') bytes.Add((byte)' ');
                else if (c == '%' && i + 2 < s.Length)
                {
                    int hi = Hex(s[i + 1]), lo = Hex(s[i + 2]);
                    bytes.Add(hi < 0 || lo < 0 ? (byte)'?' : (byte)(hi * 16 + lo));
                    i += 2;
                }
                else bytes.Add((byte)c);
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        static int Hex(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }
    }
}
