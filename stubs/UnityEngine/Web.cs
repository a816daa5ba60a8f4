// Stand-in for Unity's WWW and WWWForm: real HTTP through one HttpClient, the form encoded as Unity encodes it
// (application/x-www-form-urlencoded, WWW.EscapeURL of names and values), response headers with upper-case keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> names = new List<string>();
        readonly List<string> values = new List<string>();

        public void AddField(string fieldName, string value)
        {
            names.Add(fieldName);
            values.Add(value ?? "");
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        /// name=value pairs joined with '&', each part escaped as WWW.EscapeURL does.
        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < names.Count; i++)
                {
                    if (i > 0) sb.Append('&');
                    sb.Append(WWW.EscapeURL(names[i])).Append('=').Append(WWW.EscapeURL(values[i]));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });

        class Result
        {
            public string text = "";
            public string error;
            public Dictionary<string, string> headers = new Dictionary<string, string>();
        }

        readonly Task<Result> request;
        readonly string _url;

        public WWW(string url) : this(url, null, null) { }

        /// POST when postData is given (with the given headers), else GET. The request starts at once.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _url = url;
            HttpRequestMessage msg = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
            if (postData != null)
            {
                msg.Content = new ByteArrayContent(postData);
                msg.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (h.Value == null) continue;
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && msg.Content != null)
                    {
                        msg.Content.Headers.Remove("Content-Type");
                        msg.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                    }
                    else if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                        msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            request = Send(msg);
        }

        static async Task<Result> Send(HttpRequestMessage msg)
        {
            Result r = new Result();
            try
            {
                using (HttpResponseMessage resp = await client.SendAsync(msg).ConfigureAwait(false))
                {
                    byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    r.text = Encoding.UTF8.GetString(body);
                    r.headers["STATUS"] = "HTTP/" + resp.Version.ToString(2) + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    foreach (var h in resp.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (var h in resp.Content.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    // Unity's WWW reports a status error only from 400 up. Here any status outside
                    // 2xx, such as 304, sets error.
                    if (!resp.IsSuccessStatusCode) r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                r.text = "";
                r.error = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
            }
            finally { msg.Dispose(); }
            return r;
        }

        Result Done { get { return request.IsCompleted ? request.Result : null; } }

        public override bool keepWaiting { get { return !request.IsCompleted; } }
        public string url { get { return _url; } }
        /// The body as UTF-8 ("" until done or when nothing came back).
        public string text { get { Result r = Done; return r == null ? "" : r.text; } }
        /// null on success; a message when the request failed or the status is not 2xx.
        public string error { get { Result r = Done; return r == null ? null : r.error; } }
        public Dictionary<string, string> responseHeaders { get { Result r = Done; return r == null ? new Dictionary<string, string>() : r.headers; } }
        /// A blank texture (images are not decoded in this stand-in).
        public Texture2D texture { get { return new Texture2D(); } }

        static readonly string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        /// Unity's escaping: UTF-8 bytes, space as '+', other bytes outside 33..126 and the reserved characters as %xx (lower-case hex).
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == 32) sb.Append('+');
                else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }

        /// The reverse of EscapeURL: '+' is a space, %xx a byte (either case), then read as UTF-8.
        public static string UnEscapeURL(string s)
        {
            if (s == null) return null;
            byte[] input = Encoding.UTF8.GetBytes(s);
            MemoryStream ms = new MemoryStream(input.Length);
            for (int i = 0; i < input.Length; i++)
            {
                if (input[i] == (byte)'+') ms.WriteByte(32);
                else if (input[i] == (byte)'%' && i + 2 < input.Length && Hex(input[i + 1]) >= 0 && Hex(input[i + 2]) >= 0)
                {
                    ms.WriteByte((byte)(Hex(input[i + 1]) * 16 + Hex(input[i + 2])));
                    i += 2;
                }
                else ms.WriteByte(input[i]);
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static int Hex(byte c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }
    }
}
