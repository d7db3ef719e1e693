/*
 * Root record for one player, serialized with protobuf-net through tagged members and extended
 * with unserialized runtime state for the connection. The constructor creates every sub-data
 * object and message list, so fresh instances never hold null sections, and deserialization then
 * fills the tagged ones. ToDisplay and RefreshDisplayOnline build a cached GamerDisplay summary
 * from CoreData and VIPData. The IMessageUser members expose GamerID, battle state and the socket
 * to the messaging layer.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class Gamer : IMessageUser
    {
        public Gamer()
        {
            this.messageCache = new List<MessageCacheObject>();
            this.currentProcessingThreadID = -1;
            this.messageToSend = new List<Message>();
            this.ValueList = new List<GameValue>();
            this.CoreData = new GamerCoreData();
            this.ItemData = new GamerItemData();
            this.QuestData = new GamerQuestData();
            this.VIPData = new GamerVIPData();
            this.PvEData = new GamerPvEData();
            this.SocialData = new GamerSocialData();
            this.ActivityData = new GamerActivityData();
            this.SpecialActivityData = new GamerSpecialActivityData();
            this.ExtraData = new GamerExtraData();
            this.ArenaData = new GamerArenaData();
            this.TowerData = new GamerTowerData();
            this.GuildData = new GamerGuildData();
        }
        private GamerDisplay _display;
        /// <summary>
        /// Proto tag numbers identify fields on the wire; changing one breaks reading data written
        /// with the old tag.
        /// </summary>
        [ProtoMember(1)]
        public Guid GamerID { get; set; }
        [ProtoMember(2)]
        public String Name { get; set; }
        [ProtoMember(3)]
        public String Username { get; set; }
        /// <summary>
        /// Passport, HasInitialized and Status carry no ProtoMember, so they are never serialized
        /// and are lost on a round trip.
        /// </summary>
        public Passport Passport;
        public Boolean HasInitialized;
        public GamerStatus Status;

        [ProtoMember(6)]
        public Int32 Money;
        [ProtoMember(7)]
        public Int32 RMB;
        [ProtoMember(8)]
        public Int32 RMBTradable;
        [ProtoMember(9)]
        public List<GameValue> ValueList;
        [ProtoMember(10)]
        public GamerCoreData CoreData;
        /// <summary>
        /// AnnouncementVersion has no ProtoMember and is not serialized.
        /// </summary>
        public Int32 AnnouncementVersion;
        [ProtoMember(12)]
        public GamerItemData ItemData;
        [ProtoMember(13)]
        public GamerQuestData QuestData;
        [ProtoMember(14)]
        public GamerVIPData VIPData;
        [ProtoMember(15)]
        public GamerPvEData PvEData;
        [ProtoMember(16)]
        public GamerSocialData SocialData;
        [ProtoMember(17)]
        public GamerActivityData ActivityData;
        [ProtoMember(18)]
        public GamerSpecialActivityData SpecialActivityData;
        [ProtoMember(19)]
        public GamerExtraData ExtraData;
        [ProtoMember(20)]
        public GamerArenaData ArenaData;
        [ProtoMember(21)]
        public GamerTowerData TowerData;
        [ProtoMember(22)]
        public GamerGuildData GuildData;

        public String Avatar
        {
            get { return (GamerHelper.GetAvatar(this, 1)); }
        }

        public Int32 Level
        {
            // Reads CoreData directly, so it throws if CoreData has been set to null.
            get { return (this.CoreData.Level); }
        }

        /// <summary>
        /// Compares only GamerID; a null argument throws NullReferenceException.
        /// </summary>
        public Boolean Is(Gamer gamer)
        {
            return (this.GamerID == gamer.GamerID);
        }

        /// <summary>
        /// The members from here down are runtime state with no ProtoMember, so protobuf-net never
        /// sends or persists them.
        /// </summary>
        public BattleInfo CurrentBattleInfo;
        public String CurrentItemTargetID;
        public Item CurrentUseItem;
        public DateTime LastChatTime;
        public DateTime LastTickTime;
        public Boolean IsDisconnect;
        public DateTime DisconnectTime;
        public Boolean RequireRefreshData;
        public DateTime NextRefreshDataTime;
        public String EncryptKey;
        public List<MessageCacheObject> messageCache;
        public Int32 currentProcessingThreadID;
        public List<Message> messageToSend;

        public void CleanUp()
        {
            ItemHelper.CleanUp(this.ItemData.ItemList);
        }
        #region ToDisplay()
        /// <summary>
        /// Builds the display on the first call and returns the same cached instance afterwards.
        /// Later changes to the player show only after RefreshDisplayOnline runs.
        /// </summary>
        public GamerDisplay ToDisplay()
        {
            if(this._display==null)
            {
                this.RefreshDisplayOnline();
            }
            return (this._display);
        }
        /// <summary>
        /// Reuses the existing display object, so references already handed out by ToDisplay see
        /// the refreshed values. GuildName is always reset to empty and Fighting to zero here.
        /// </summary>
        public void RefreshDisplayOnline(Boolean isLogin=false)
        {
            if (this._display == null)
            {
                this._display = new GamerDisplay();
            }
            this._display.Username = this.Username;
            this._display.GamerID = this.GamerID;
            this._display.GamerName = this.Name;
            this._display.Gender = this.CoreData.Gender;
            this._display.Level = this.Level;
            this._display.VIPLevel = this.VIPData.Level;
            this._display.GuildName = String.Empty;
            this._display.Fighting = 0;
            this._display.Avatar = this.Avatar;
            // IsMonthVIP is evaluated against the current time, so the copied value is fixed at
            // refresh time.
            this._display.IsMonthVIP = this.VIPData.IsMonthVIP;
            this._display.LastLoginDate = this.CoreData.LastLoginTime;
            this._display.UniqueCode = this.CoreData.UniqueCode;
            this._display.ChargedRMB = this.VIPData.ChargedRMB;
            this._display.UsedRMB = this.VIPData.UsedRMB;
        }
        #endregion
        #region IMessageUser 成员

        public Guid UniqueID
        {
            get
            {
                return (this.GamerID);
            }
            set
            {
                // The ID always mirrors GamerID; assigning it throws, so set GamerID instead.
                throw new NotSupportedException();
            }
        }

        public Boolean InBattle
        {
            // True while CurrentBattleInfo is non-null; clearing that field ends the battle state.
            get { return (this.CurrentBattleInfo != null); }
        }

        public SocketToken SocketToken
        {
            get;
            set;
        }

        #endregion
    }
}
