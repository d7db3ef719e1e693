/*
 * Parse reads the server list XML text into entries kept in file order, and the other members
 * answer by index from 0 to Count minus 1 for address, port, name and busy flag. An index outside
 * that range throws from the list.
 */
using System.Collections.Generic;
using System.Xml;

namespace model
{
    /// <summary>
    /// Game servers from the server list file:
    /// &lt;Servers&gt;&lt;Server Name=".." Addr="host" Port="n" Busy="true|false"/&gt;...&lt;/Servers&gt;
    /// </summary>
    public class ServerList
    {
        private class Entry
        {
            public string name;
            public string addr;
            public int port;
            public bool busy;
        }

        private List<Entry> servers = new List<Entry>();

        public int Count
        {
            get { return servers.Count; }
        }

        public static ServerList Parse(string text)
        {
            ServerList list = new ServerList();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities or DTDs named in the text are not fetched while
            // loading.
            doc.XmlResolver = null;
            doc.LoadXml(text);
            foreach (XmlElement node in doc.DocumentElement.SelectNodes("Server"))
            {
                Entry e = new Entry();
                e.name = node.GetAttribute("Name");
                e.addr = node.GetAttribute("Addr");
                // A missing or non-numeric Port makes int.Parse throw, so the whole parse fails.
                e.port = int.Parse(node.GetAttribute("Port"));
                // Only the exact text "true" counts as busy, so "True" or a missing attribute
                // gives false.
                e.busy = node.GetAttribute("Busy") == "true";
                list.servers.Add(e);
            }
            return list;
        }

        public void GetServer(int index, out string addr, out int port, out string name)
        {
            Entry e = servers[index];
            addr = e.addr;
            port = e.port;
            name = e.name;
        }

        public bool IsBusy(int index)
        {
            return servers[index].busy;
        }
    }
}
