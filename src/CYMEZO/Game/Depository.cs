/*
 * Groups a batch of deposits for a player under one DepositType and hands the batch back through a
 * callback when disposed. A caller builds the Depository and fills DepositList and Log. The
 * callback given to the constructor runs once Dispose is called, for example at the end of a using
 * block.
 */
using System;
using System.Collections.Generic;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    public class Depository : IDisposable
    {
        public GameExceptionType ExceptionType = GameExceptionType.Success;
        public DepositType DepositType;
        //这个包是否影响玩家的新手目标
        public bool IsUpdatingObjective = true;
        public List<Deposit> DepositList = new List<Deposit>();
        public string Log;
        private Action<Depository> _disposeAction;

        public Depository(DepositType type, Action<Depository> disposeAction, string log = "")
        {
            this.DepositType = type;
            this.Log = log;
            _disposeAction = disposeAction;
        }

        public void Dispose()
        {
            _disposeAction.Invoke(this);
        }

        public bool HasException
        {
            get
            {
                return ExceptionType != GameExceptionType.Success;
            }
        }

        /// <summary>
        /// Each call appends a comma and then the value. Starting from the empty default log,
        /// arguments 5 and then "x" give ",5,x".
        /// </summary>
        public void AppendLog(object obj)
        {
            Log = string.Format("{0},{1}", Log, obj.ToString());
        }
    }

    public class Deposit
    {
        public DepositMode Mode;
        public Gamer Gamer;
        public int RMB;
        public int Money;
        public GameValueType CostType;
        public int CostValue;
        public List<Item> ItemList;
        public bool IsTradable;
    }
}
