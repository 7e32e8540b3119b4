// Stand-in for the Unity engine (UnityEngine): WWW (real HTTP with HttpClient, or a local file; the file
// read as an asset bundle) and WWWForm (url-encoded form). Not the engine's code; written from what the
// game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        // Loopback requests (the local game server) never go through a proxy set in the environment.
        private static readonly HttpClient direct = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };
        private volatile bool doneValue;
        private byte[] data = new byte[0];
        private string errorValue;
        private AssetBundle bundle;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var task = Task.Run(() => Fetch(url, postData, headers));
            Engine.TrackRequest(task);
        }

        public string url { get; private set; }
        public bool isDone { get { return doneValue; } }

        /// <summary>Null on success; the failure, or "status reason" for a non-2xx reply.</summary>
        public string error { get { return doneValue ? errorValue : null; } }

        public byte[] bytes { get { return doneValue ? data : new byte[0]; } }

        public string text { get { return doneValue ? TextAsset.Decode(data) : string.Empty; } }

        /// <summary>The downloaded file read as a bundle (see AssetBundle), the same one each time; null
        /// before it is done or on an error.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!doneValue || errorValue != null) return null;
                return bundle ?? (bundle = new AssetBundle(data));
            }
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        /// <summary>
        /// The version and crc are ignored and nothing is cached, so each call downloads again.
        /// Unity instead keeps the bundle in its cache under that version and checks the crc.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

        private async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                string file = LocalPath(url);
                if (file != null)
                {
                    if (File.Exists(file)) data = File.ReadAllBytes(file);
                    else errorValue = "Couldn't open file " + file;
                    return;
                }
                using (var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
                {
                    string contentType = "application/x-www-form-urlencoded";
                    if (postData != null) request.Content = new ByteArrayContent(postData);
                    if (headers != null)
                        foreach (var h in headers)
                        {
                            if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                            else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    if (request.Content != null) request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    var http = request.RequestUri.IsLoopback ? direct : client;
                    using (var response = await http.SendAsync(request).ConfigureAwait(false))
                    {
                        data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode) errorValue = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                var inner = e;
                while (inner.InnerException != null && !(inner is TaskCanceledException)) inner = inner.InnerException;
                errorValue = inner is TaskCanceledException ? "Request timeout or cancelled" : inner.Message;
            }
            finally { doneValue = true; }
        }

        private static string LocalPath(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                var rest = url.Substring(7);
                return Uri.UnescapeDataString(rest.StartsWith("/") ? rest : "/" + rest);
            }
            return url.Contains("://") ? null : url;
        }
    }

    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public WWWForm() { }

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

        /// <summary>The fields url-encoded: a=1&amp;b=two.</summary>
        public byte[] data
        {
            get
            {
                return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
            }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
