/*
 * Trading settings held as text; SerializationManager.SavePlaceOrderSet replaces the config's
 * whole set and saves it.
 */
namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// 交易设置，"1" 勾选 "0" 未勾选
    /// </summary>
    public class PlaceOrderSet
    {
        public string KaiCang { get; set; }
        public string PingCang { get; set; }
        public string QiangPing { get; set; }
        public string RePingType { get; set; }
        public string OrderCount { get; set; }
    }
}
