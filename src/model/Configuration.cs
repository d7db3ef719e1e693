using System.Collections.Generic;
using System.Xml;
using modelFactory;
using UnityEngine;

namespace model
{
    /// <summary>
    /// Client configuration: the game server list (from the downloaded serverlist), the hero model
    /// configurations, the fury rules
    /// of battles (resource config/furyconfig: &lt;fury MaxFury="" FuryIncre="" InitPVEFury=""
    /// InitPVPFury=""/&gt;) and the refresh-time bookkeeping of cached server queries. isReady once
    /// the server list is in.
    /// </summary>
    public class Configuration
    {
        private const string FURY_CONFIG = "config/furyconfig";

        private ServerList serverList = new ServerList();
        private FuryConfig furyConfig;
        private readonly Dictionary<int, HeroConfig> heroConfigs = new Dictionary<int, HeroConfig>();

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

        /// <summary>
        /// The model configuration of a hero model ID (one per ID).
        /// </summary>
        public HeroConfig getHeroConfig(int modelID)
        {
            HeroConfig config;
            if (!heroConfigs.TryGetValue(modelID, out config))
            {
                config = new HeroConfig(modelID);
                heroConfigs[modelID] = config;
            }
            return config;
        }

        public FuryConfig GetFuryConfig()
        {
            if (furyConfig == null)
            {
                furyConfig = new FuryConfig();
                TextAsset text = Resources.Load(FURY_CONFIG) as TextAsset;
                if (text == null)
                {
                    Debug.LogError("no " + FURY_CONFIG);
                    return furyConfig;
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(text.text);
                XmlElement fury = doc.DocumentElement;
                furyConfig.MaxFury = int.Parse(fury.GetAttribute("MaxFury"));
                furyConfig.FuryIncre = float.Parse(fury.GetAttribute("FuryIncre"), System.Globalization.CultureInfo.InvariantCulture);
                furyConfig.InitPVEFury = int.Parse(fury.GetAttribute("InitPVEFury"));
                furyConfig.InitPVPFury = int.Parse(fury.GetAttribute("InitPVPFury"));
            }
            return furyConfig;
        }
    }
}
