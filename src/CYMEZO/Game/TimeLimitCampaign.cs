/*
 * Protobuf record holding only a campaign ID. Its campaign source data is looked up lazily from
 * the shared source cache.
 */
using System;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class TimeLimitCampaign
    {
        private CampaignSource _data;
        [ProtoMember(1)]
        public Int32 CampaignID;
        public CampaignSource Data
        {
            get
            {
                // Reloads only when the cached value fails validation and the ID is positive; an
                // ID of zero or below returns whatever is cached, possibly null.
                if (!SourceHelper.ValidateSource<CampaignSource>(this._data) && this.CampaignID > 0)
                {
                    this._data = SourceCache<CampaignSource>.GetSource(this.CampaignID);
                }
                return (this._data);
            }
        }
    }
}
