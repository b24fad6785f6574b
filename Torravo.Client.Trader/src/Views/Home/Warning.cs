/*
 * Settings for one warning: a type number and an upper and lower bound, each with its own integer
 * check flag.
 */
namespace Torravo.Client.Trader.Views.Home
{
    public class Warning
    {
        public int TypeNum { get; set; }
        public int MaxCheck { get; set; }
        public object MaxValue { get; set; }
        public int MinCheck { get; set; }
        public object MinValue { get; set; }
    }
}
