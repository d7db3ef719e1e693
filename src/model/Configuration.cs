namespace model
{
    /// <summary>
    /// Client configuration: the game server list (from the downloaded serverlist) and the
    /// refresh-time bookkeeping of cached server queries. isReady once the server list is in.
    /// </summary>
    public class Configuration
    {
        private ServerList serverList = new ServerList();

        public bool isReady;

        public RefreshTimeConfig refreshTimeConfig = new RefreshTimeConfig();

        public void InitServerList(string text)
        {
            serverList = ServerList.Parse(text);
            isReady = true;
        }

        public ServerList GetServerList()
        {
            return serverList;
        }
    }
}
