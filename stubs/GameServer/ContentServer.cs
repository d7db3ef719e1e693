/*
 * Stand-in for the content (update) server: plain HTTP GET on 127.0.0.1, serving what the client's
 * AssetBundleManager and GameIniter fetch (root {root} = Android<VERSION_CODE>/):
 *   {root}VersionNum/updateMD5.xml          <Files><File MD5=".." VER="n"/></Files>, VER above the client's
 *   {root}VersionNum/VersionMD5.assetbundle bundle whose TextAsset "VersionMD5" lists every bundle file
 *   {root}<name>.assetbundle                the bundles, packed from assets/:
 *       Source       one entry per source table (SourcePacker.PackSources)
 *       zh-CN        the language pack (SourcePacker.PackLanguage)
 *       introconfig  assets/introconfig.xml
 *       uiconfig     assets/uiconfig.xml; every bundle its <ui assetName="X"/> names, and the ones the
 *                    client preloads, holds the prefabs.txt lines whose path ends in X (entry X.prefab)
 *                    or starts with X/ (X/Y: entry Y.prefab)
 *   AndroidServerlist/serverlist.zip        first entry: <Servers><Server Name Addr Port Busy/></Servers>
 *                                           listing this machine's game server (127.0.0.1:GamePort)
 * A bundle is a ZIP archive (entry name without extension = asset name), as the Unity stand-in reads it.
 * The query string (?t=ticks) is ignored; any other path answers 404.
 */
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace GameServer
{
    public class ContentServer
    {
        private static readonly string[] PreloadedBundles = { "legendMap", "RewardBagIconsPrefab", "OpenServerPrefab", "heroList", "equipList" };

        private readonly string assetsDir;
        private readonly int requestedPort;
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private TcpListener listener;
        private Thread thread;

        public ContentServer(string assetsDir, int port)
        {
            this.assetsDir = assetsDir ?? SourcePacker.AssetsPath;
            requestedPort = port;
        }

        /// <summary>The game server's TCP port written into the server list.</summary>
        public int GamePort { get; set; } = 9000;

        /// <summary>The bound HTTP port (after Start).</summary>
        public int Port { get; private set; }

        /// <summary>Packs the content, listens on 127.0.0.1 (port 0 = any free one) and returns the port.</summary>
        public int Start()
        {
            Pack();
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            thread = new Thread(Accept) { IsBackground = true, Name = "ContentServer" };
            thread.Start();
            return Port;
        }

        public void Stop()
        {
            listener?.Stop();
            listener = null;
        }

        private void Pack()
        {
            string root = "Android" + OBRONEX.BundleManager.Version.VERSION_CODE + "/";
            var bundles = new Dictionary<string, byte[]>();
            bundles["Source"] = Zip(SourcePacker.PackSources(assetsDir).ToDictionary(p => p.Key + ".bytes", p => p.Value));
            bundles["zh-CN"] = Zip(new Dictionary<string, byte[]> { { "zh-CN.bytes", SourcePacker.PackLanguage("zh-CN", assetsDir) } });
            bundles["introconfig"] = Zip(new Dictionary<string, byte[]> { { "introconfig.xml", File.ReadAllBytes(Path.Combine(assetsDir, "introconfig.xml")) } });
            byte[] uiconfig = File.ReadAllBytes(Path.Combine(assetsDir, "uiconfig.xml"));
            bundles["uiconfig"] = Zip(new Dictionary<string, byte[]> { { "uiconfig.xml", uiconfig } });
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(Encoding.UTF8.GetString(uiconfig));
            var uiBundles = doc.DocumentElement.SelectNodes("ui").Cast<XmlElement>()
                .Select(e => e.GetAttribute("assetName")).Where(n => n.Length > 0).Concat(PreloadedBundles).Distinct();
            string[] prefabLines = File.ReadAllLines(Path.Combine(assetsDir, "prefabs.txt"))
                .Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")).ToArray();
            foreach (string name in uiBundles)
            {
                var entries = new Dictionary<string, byte[]>();
                foreach (string line in prefabLines)
                {
                    string path = line.Split('|')[0].Trim();
                    if (path.Split('/').Last().Equals(name, StringComparison.OrdinalIgnoreCase))
                        entries[name + ".prefab"] = Encoding.UTF8.GetBytes(line.Trim());
                    else if (path.StartsWith(name + "/", StringComparison.OrdinalIgnoreCase))   // a prefab inside the bundle: name/asset
                        entries[path.Substring(name.Length + 1) + ".prefab"] = Encoding.UTF8.GetBytes(line.Trim());
                }
                bundles[name] = Zip(entries);
            }

            var list = new StringBuilder("<Files>");
            foreach (var bundle in bundles)
            {
                string fileName = bundle.Key + ".assetbundle";
                files[root + fileName] = bundle.Value;
                list.Append("<File FileName=\"" + fileName + "\" MD5=\"" + Md5(bundle.Value) + "\"/>");
            }
            list.Append("</Files>");
            byte[] listBytes = Encoding.UTF8.GetBytes(list.ToString());
            files[root + "VersionNum/VersionMD5.assetbundle"] = Zip(new Dictionary<string, byte[]> { { "VersionMD5.xml", listBytes } });
            int ver = OBRONEX.BundleManager.Version.VERSION_CODE + 1;
            files[root + "VersionNum/updateMD5.xml"] = Encoding.UTF8.GetBytes(
                "<Files><File MD5=\"" + Md5(listBytes) + "\" VER=\"" + ver + "\"/></Files>");

            string servers = "<Servers><Server Name=\"Local " + GamePort + "\" Addr=\"127.0.0.1\" Port=\"" + GamePort + "\" Busy=\"false\"/></Servers>";
            files["AndroidServerlist/serverlist.zip"] = Zip(new Dictionary<string, byte[]> { { "serverlist.xml", Encoding.UTF8.GetBytes(servers) } });
        }

        private static byte[] Zip(Dictionary<string, byte[]> entries)
        {
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    foreach (var entry in entries)
                    {
                        ZipArchiveEntry e = zip.CreateEntry(entry.Key);
                        e.LastWriteTime = new DateTimeOffset(1980, 1, 1, 0, 0, 0, TimeSpan.Zero);  // one stamp: the same content packs to the same bytes (and MD5) at each start
                        using (Stream s = e.Open())
                            s.Write(entry.Value, 0, entry.Value.Length);
                    }
                }
                return ms.ToArray();
            }
        }

        private static string Md5(byte[] data)
        {
            return Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }
            catch (Exception)
            {
                // listener stopped
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine() ?? string.Empty;
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    string[] parts = requestLine.Split(' ');
                    string path = parts.Length > 1 ? parts[1] : "/";
                    int q = path.IndexOf('?');
                    if (q >= 0) path = path.Substring(0, q);
                    path = Uri.UnescapeDataString(path.TrimStart('/'));
                    byte[] body;
                    string status = "200 OK";
                    if (parts[0] != "GET" || !files.TryGetValue(path, out body))
                    {
                        status = "404 Not Found";
                        body = Encoding.ASCII.GetBytes("not found");
                    }
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\nContent-Length: "
                        + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
