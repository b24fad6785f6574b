/*
 * Turns a DDS quote message into one typed snapshot. Parse first reads the command to choose
 * between the update and image headers, then copies text fields only when present and reads
 * prices, sizes and colours through the Float and Int helpers. Each call builds a new object, so a
 * message that carries only some fields gives defaults for the rest rather than the values of an
 * earlier message.
 */
using System.Collections.Generic;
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
            /// <summary>
            /// Red and Green are aliases with the same values as Up and Down, so (PriceColor)1
            /// equals both Up and Red, and its ToString may print either name.
            /// </summary>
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
        /// <summary>
        /// Set by casting fields 621 and 622; a number outside 0 to 2 becomes an unnamed PriceColor
        /// rather than an error.
        /// </summary>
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
            // Any command other than update, including an unknown one, is parsed as an image: an
            // update message is read with CMD_Update, and every other message with CMD_Image.
            string header = MessageParser.ParseCommand(message) == MessageHeader.CMD_Update ? MessageHeader.CMD_Update : MessageHeader.CMD_Image;
            Dictionary<int, string> a = MessageParser.Parse(message, header).Attributes;
            // Text fields are copied only when present because the indexer alone would throw
            // KeyNotFoundException for an absent one.
            if (a.ContainsKey(0)) result.StockSymbol = a[0];
            if (a.ContainsKey(615)) result.NameCN = a[615];
            if (a.ContainsKey(616)) result.NameEN = a[616];
            if (a.ContainsKey(617)) result.Currency = a[617];
            if (a.ContainsKey(618)) result.Market = a[618];
            if (a.ContainsKey(619)) result.UpdateDate = a[619];
            if (a.ContainsKey(620)) result.UpdateTime = a[620];
            if (a.ContainsKey(624)) result.CommodityName = a[624];
            result.Price = a.Float(41);
            result.Buy = a.Float(600);
            result.Sell = a.Float(601);
            result.High = a.Float(602);
            result.Low = a.Float(603);
            result.ClosePrice = a.Float(604);
            result.ChangeNum = a.Float(605);
            result.ChangeRate = a.Float(606);
            result.DelayRate = a.Float(607);
            result.MarginRate = a.Float(608);
            result.MinPriceSpread = a.Float(609);
            result.PriceSpread = a.Float(610);
            // Depth levels follow a fixed numbering: 631 to 635 are BuyOne to BuyFive and 641 to
            // 645 are SellOne to SellFive, so BuyThree is 633 and SellThree is 643.
            result.BuyOne = a.Float(631);
            result.BuyTwo = a.Float(632);
            result.BuyThree = a.Float(633);
            result.BuyFour = a.Float(634);
            result.BuyFive = a.Float(635);
            result.SellOne = a.Float(641);
            result.SellTwo = a.Float(642);
            result.SellThree = a.Float(643);
            result.SellFour = a.Float(644);
            result.SellFive = a.Float(645);
            result.DecimalNum = a.Int(611);
            result.MaxHoldQty = a.Int(612);
            result.MaxQty = a.Int(613);
            result.Multiplier = a.Int(614);
            result.BuyColor = (PriceColor)a.Int(621);
            result.SellColor = (PriceColor)a.Int(622);
            // TradeStatus is cast from field 623 the same way, and it also accepts numbers the
            // enum does not name.
            result.TradeStatus = (TradeStatus)a.Int(623);
            return result;
        }
    }
}
