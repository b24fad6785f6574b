using System;
using System.Collections.Generic;
using System.Reflection;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Common.Util
{
    /// <summary>
    /// The latest quote of every subscribed symbol, and the Sell price of each tick for the
    /// quote curve.
    /// </summary>
    public class PriceList
    {
        public class PriceUnit
        {
            public float Sell { get; set; }
            public DateTime Time { get; set; }
        }

        private static PriceList mInstance = new PriceList();
        private static readonly PropertyInfo[] mFields = Array.FindAll(typeof(SubPriceResultObject).GetProperties(), p => p.CanRead && p.CanWrite);
        private Dictionary<string, SubPriceResultObject> mPrices = new Dictionary<string, SubPriceResultObject>();
        private Dictionary<string, List<PriceUnit>> mUnits = new Dictionary<string, List<PriceUnit>>();
        private List<string> mSymbols = new List<string>();

        private PriceList()
        {
        }

        public static PriceList Instance()
        {
            return mInstance;
        }

        /// <summary>
        /// The first quote of a symbol is stored as it is; later ones are merged into it, every
        /// field the update carries (not empty, not 0) replacing the stored one, and ChangeNum and
        /// ChangeRate whenever it carries a Price, so a change back to 0 is taken. Returns the
        /// stored quote.
        /// </summary>
        public SubPriceResultObject AddPrice(SubPriceResultObject price)
        {
            lock (mPrices)
            {
                SubPriceResultObject stored;
                if (!mPrices.TryGetValue(price.StockSymbol, out stored))
                {
                    stored = price;
                    mPrices[price.StockSymbol] = price;
                    mUnits[price.StockSymbol] = new List<PriceUnit>();
                    mSymbols.Add(price.StockSymbol);
                }
                else
                {
                    foreach (PropertyInfo field in mFields)
                    {
                        object value = field.GetValue(price, null);
                        if (value != null && !value.Equals(value is string ? "" : Activator.CreateInstance(value.GetType()))
                            || price.Price != 0 && (field.Name == "ChangeNum" || field.Name == "ChangeRate"))
                        {
                            field.SetValue(stored, value, null);
                        }
                    }
                }
                mUnits[price.StockSymbol].Add(new PriceUnit() { Sell = stored.Sell, Time = DateTime.Now });
                return stored;
            }
        }

        /// <summary>
        /// Null for a symbol with no quote yet, or none.
        /// </summary>
        public SubPriceResultObject GetPrice(string symbol)
        {
            SubPriceResultObject price;
            lock (mPrices)
            {
                mPrices.TryGetValue(symbol ?? "", out price);
            }
            return price;
        }

        public List<string> GetSymbolList()
        {
            lock (mPrices)
            {
                return new List<string>(mSymbols);
            }
        }

        public List<PriceUnit> GetList(string symbol)
        {
            lock (mPrices)
            {
                List<PriceUnit> units;
                return mUnits.TryGetValue(symbol, out units) ? new List<PriceUnit>(units) : new List<PriceUnit>();
            }
        }
    }
}
