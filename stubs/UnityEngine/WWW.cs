// Stand-in for Unity 4's WWW: a real HTTP GET (HttpClient on a background task) or a file:// read;
// the frame loop resumes a coroutine that yielded the WWW once isDone.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool finished;
        volatile float fraction;
        byte[] data = Array.Empty<byte>();
        string failure;
        AssetBundle bundle;

        public string url { get; }

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Fetch(cancel.Token));
        }

        async Task Fetch(CancellationToken token)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    data = await File.ReadAllBytesAsync(new Uri(url).LocalPath, token);
                else
                {
                    using HttpResponseMessage resp = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token);
                    if (!resp.IsSuccessStatusCode) failure = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    long total = resp.Content.Headers.ContentLength ?? -1;
                    using Stream s = await resp.Content.ReadAsStreamAsync(token);
                    var ms = new MemoryStream();
                    var buf = new byte[81920];
                    int n;
                    while ((n = await s.ReadAsync(buf, 0, buf.Length, token)) > 0)
                    {
                        ms.Write(buf, 0, n);
                        if (total > 0) fraction = (float)ms.Length / total;
                    }
                    data = ms.ToArray();
                }
            }
            catch (Exception ex) { failure = ex is OperationCanceledException ? "Aborted" : ex.Message; }
            fraction = 1;
            finished = true;
        }

        public bool isDone => finished;
        public float progress => fraction;
        public string error => finished ? failure : null;
        public byte[] bytes => finished ? data : Array.Empty<byte>();
        public int size => bytes.Length;
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        /// <summary>
        /// This stub returns a new blank 2 by 2 texture named after the URL on every read and never
        /// decodes the bytes; Unity's texture holds the downloaded image.
        /// </summary>
        public Texture2D texture => new Texture2D(2, 2) { name = Path.GetFileName(url) };
        public AssetBundle assetBundle => bundle ??= finished && failure == null ? AssetBundle.FromBytes(data, url) : null;

        public void Dispose() => cancel.Cancel();
    }
}
