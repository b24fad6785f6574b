/*
 * Plain data holder for one cash-flow report row: the date, voucher and reference fields are
 * strings, and the sequence number and the three amounts are objects that callers must convert
 * themselves.
 */
namespace Torravo.Client.Trader.Model
{
   /// <summary>
    /// 现金流水对象
    /// </summary>
    public class ReportCashFlowVO
    {
       /// <summary>
       /// Typed as object, so it holds whatever value is assigned, with no numeric conversion or
       /// validation.
       /// </summary>
       private object seq;

        public object Seq
        {
            get { return seq; }
            set { seq = value; }
        }
       private string tradeDate;

       public string TradeDate
       {
           get { return tradeDate; }
           set { tradeDate = value; }
       }
       private string voucherType;

       public string VoucherType
       {
           get { return voucherType; }
           set { voucherType = value; }
       }
       /// <summary>
       /// The balance and amount fields are not checked against each other, so AmountAfter is not
       /// computed from BeforeBalance and VoucherAmount here.
       /// </summary>
       private object beforeBalance;

       public object BeforeBalance
       {
           get { return beforeBalance; }
           set { beforeBalance = value; }
       }
       private object voucherAmount;

       public object VoucherAmount
       {
           get { return voucherAmount; }
           set { voucherAmount = value; }
       }
       private object amountAfter;

       public object AmountAfter
       {
           get { return amountAfter; }
           set { amountAfter = value; }
       }

        /// <summary>
        /// Kept separately from TradeDate, and neither date string is parsed or checked.
        /// </summary>
        private string date;

       public string Date
       {
           get { return date; }
           set { date = value; }
       }

       private string reference;

       public string Reference
       {
           get { return reference; }
           set { reference = value; }
       }
    }
}
