/*
 * Reads the trading flag from a summary reply. A null or empty message gives null; otherwise
 * attribute 5 of the CMD_SummaryITS message sets Tradable to true only when it is exactly "1". Any
 * other value, or no attribute 5 at all, leaves Tradable false.
 */
namespace Torravo.Client.Common.Model
{
    public class SummaryITSResultObject
    {
        public bool Tradable { get; set; }

        public static SummaryITSResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            SummaryITSResultObject result = new SummaryITSResultObject();
            MessageTO to = MessageParser.Parse(message, MessageHeader.CMD_SummaryITS);
            if (to.Attributes.ContainsKey(5))
            {
                if (to.Attributes[5] == "1")
                {
                    result.Tradable = true;
                }
                else
                {
                    result.Tradable = false;
                }
            }
            return result;
        }
    }
}
