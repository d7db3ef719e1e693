namespace CYMEZO.Game
{
    /// <summary>
    /// One row of the login server list: its number, its display name and whether it is busy.
    /// </summary>
    public class GameServerStatus
    {
        public string name;
        public string desc;
        public bool isBusy;

        public GameServerStatus(string name, string desc, bool isBusy)
        {
            this.name = name;
            this.desc = desc;
            this.isBusy = isBusy;
        }
    }
}
