using System.Collections.Generic;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Common.Util
{
    /// <summary>
    /// The account's positions, one per symbol as ITS last reported it; a symbol with neither a
    /// long nor a short position is dropped.
    /// </summary>
    public class HoldPosition
    {
        private static HoldPosition mInstance = new HoldPosition();
        private List<AccountPositionResultObject> mPositions = new List<AccountPositionResultObject>();

        private HoldPosition()
        {
        }

        public static HoldPosition Instance()
        {
            return mInstance;
        }

        public List<AccountPositionResultObject> GetList()
        {
            lock (mPositions)
            {
                return new List<AccountPositionResultObject>(mPositions);
            }
        }

        public AccountPositionResultObject GetPosition(string symbol)
        {
            lock (mPositions)
            {
                return mPositions.Find(p => p.Symbol == symbol);
            }
        }

        /// <summary>
        /// Replaces the symbol's position where it stands in the list.
        /// </summary>
        public void AddPosition(AccountPositionResultObject position)
        {
            lock (mPositions)
            {
                int index = mPositions.FindIndex(p => p.Symbol == position.Symbol);
                if (index >= 0)
                {
                    mPositions.RemoveAt(index);
                }
                if (position.LongPosition > 0 || position.ShortPosition > 0)
                {
                    mPositions.Insert(index >= 0 ? index : mPositions.Count, position);
                }
            }
        }
    }
}
