/*
 * Holds one row of the funds report: balance carried over, deposits, withdrawals, realised and
 * floating profit, charges and fees, interest, current balance and margin used. The amounts are
 * typed object.
 */
namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// 资金状况对象
    /// </summary>
    public class ReportBalanceVO
    {
        public object Seq { get; set; }
        public string Date { get; set; }
        public object LastBalance { get; set; }
        public object Deposit { get; set; }
        public object Withdraw { get; set; }
        public object PL { get; set; }
        public object FloatPL { get; set; }
        public object ChargeSum { get; set; }
        public object ExchangeFee { get; set; }
        public object Charge { get; set; }
        public object Interest { get; set; }
        public object CurrentBalance { get; set; }
        public object MarginUsed { get; set; }
    }
}
