using System.Collections.Generic;
using System.Globalization;
using Common.Enums;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// The quote of one symbol, from a DDS "image" (snapshot) or "update" message. Buy and Sell
    /// are the best prices, BuyOne..BuyFive and SellOne..SellFive the depth levels, Price the
    /// last price and ClosePrice the previous close.
    /// </summary>
    public class SubPriceResultObject
    {
        /// <summary>
        /// The direction of the last move; rising is shown red and falling green.
        /// </summary>
        public enum PriceColor
        {
            None = 0,
            Up = 1,
            Down = 2,
            Red = Up,
            Green = Down
        }

        public string StockSymbol { get; set; }
        public string NameCN { get; set; }
        public string NameEN { get; set; }
        public string Currency { get; set; }
        public string Market { get; set; }
        public string UpdateDate { get; set; }
        public string UpdateTime { get; set; }
        public string CommodityName { get; set; }
        public float Price { get; set; }
        public float Buy { get; set; }
        public float Sell { get; set; }
        public float High { get; set; }
        public float Low { get; set; }
        public float ClosePrice { get; set; }
        public float ChangeNum { get; set; }
        public float ChangeRate { get; set; }
        public float DelayRate { get; set; }
        public float MarginRate { get; set; }
        public float MinPriceSpread { get; set; }
        public float PriceSpread { get; set; }
        public float BuyOne { get; set; }
        public float BuyTwo { get; set; }
        public float BuyThree { get; set; }
        public float BuyFour { get; set; }
        public float BuyFive { get; set; }
        public float SellOne { get; set; }
        public float SellTwo { get; set; }
        public float SellThree { get; set; }
        public float SellFour { get; set; }
        public float SellFive { get; set; }
        public int DecimalNum { get; set; }
        public int MaxHoldQty { get; set; }
        public int MaxQty { get; set; }
        public int Multiplier { get; set; }
        public PriceColor BuyColor { get; set; }
        public PriceColor SellColor { get; set; }
        public TradeStatus TradeStatus { get; set; }

        /// <summary>
        /// Reads an image or an update. Empty input returns null; fields absent from the message
        /// keep their defaults.
        /// </summary>
        public static SubPriceResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            SubPriceResultObject result = new SubPriceResultObject();
            string header = MessageParser.ParseCommand(message) == MessageHeader.CMD_Update ? MessageHeader.CMD_Update : MessageHeader.CMD_Image;
            Dictionary<int, string> a = MessageParser.Parse(message, header).Attributes;
            if (a.ContainsKey(0)) result.StockSymbol = a[0];
            if (a.ContainsKey(615)) result.NameCN = a[615];
            if (a.ContainsKey(616)) result.NameEN = a[616];
            if (a.ContainsKey(617)) result.Currency = a[617];
            if (a.ContainsKey(618)) result.Market = a[618];
            if (a.ContainsKey(619)) result.UpdateDate = a[619];
            if (a.ContainsKey(620)) result.UpdateTime = a[620];
            if (a.ContainsKey(624)) result.CommodityName = a[624];
            if (a.ContainsKey(41)) result.Price = float.Parse(a[41], CultureInfo.InvariantCulture);
            if (a.ContainsKey(600)) result.Buy = float.Parse(a[600], CultureInfo.InvariantCulture);
            if (a.ContainsKey(601)) result.Sell = float.Parse(a[601], CultureInfo.InvariantCulture);
            if (a.ContainsKey(602)) result.High = float.Parse(a[602], CultureInfo.InvariantCulture);
            if (a.ContainsKey(603)) result.Low = float.Parse(a[603], CultureInfo.InvariantCulture);
            if (a.ContainsKey(604)) result.ClosePrice = float.Parse(a[604], CultureInfo.InvariantCulture);
            if (a.ContainsKey(605)) result.ChangeNum = float.Parse(a[605], CultureInfo.InvariantCulture);
            if (a.ContainsKey(606)) result.ChangeRate = float.Parse(a[606], CultureInfo.InvariantCulture);
            if (a.ContainsKey(607)) result.DelayRate = float.Parse(a[607], CultureInfo.InvariantCulture);
            if (a.ContainsKey(608)) result.MarginRate = float.Parse(a[608], CultureInfo.InvariantCulture);
            if (a.ContainsKey(609)) result.MinPriceSpread = float.Parse(a[609], CultureInfo.InvariantCulture);
            if (a.ContainsKey(610)) result.PriceSpread = float.Parse(a[610], CultureInfo.InvariantCulture);
            if (a.ContainsKey(631)) result.BuyOne = float.Parse(a[631], CultureInfo.InvariantCulture);
            if (a.ContainsKey(632)) result.BuyTwo = float.Parse(a[632], CultureInfo.InvariantCulture);
            if (a.ContainsKey(633)) result.BuyThree = float.Parse(a[633], CultureInfo.InvariantCulture);
            if (a.ContainsKey(634)) result.BuyFour = float.Parse(a[634], CultureInfo.InvariantCulture);
            if (a.ContainsKey(635)) result.BuyFive = float.Parse(a[635], CultureInfo.InvariantCulture);
            if (a.ContainsKey(641)) result.SellOne = float.Parse(a[641], CultureInfo.InvariantCulture);
            if (a.ContainsKey(642)) result.SellTwo = float.Parse(a[642], CultureInfo.InvariantCulture);
            if (a.ContainsKey(643)) result.SellThree = float.Parse(a[643], CultureInfo.InvariantCulture);
            if (a.ContainsKey(644)) result.SellFour = float.Parse(a[644], CultureInfo.InvariantCulture);
            if (a.ContainsKey(645)) result.SellFive = float.Parse(a[645], CultureInfo.InvariantCulture);
            if (a.ContainsKey(611)) result.DecimalNum = int.Parse(a[611], CultureInfo.InvariantCulture);
            if (a.ContainsKey(612)) result.MaxHoldQty = int.Parse(a[612], CultureInfo.InvariantCulture);
            if (a.ContainsKey(613)) result.MaxQty = int.Parse(a[613], CultureInfo.InvariantCulture);
            if (a.ContainsKey(614)) result.Multiplier = int.Parse(a[614], CultureInfo.InvariantCulture);
            if (a.ContainsKey(621)) result.BuyColor = (PriceColor)int.Parse(a[621], CultureInfo.InvariantCulture);
            if (a.ContainsKey(622)) result.SellColor = (PriceColor)int.Parse(a[622], CultureInfo.InvariantCulture);
            if (a.ContainsKey(623)) result.TradeStatus = (TradeStatus)int.Parse(a[623], CultureInfo.InvariantCulture);
            return result;
        }
    }
}
