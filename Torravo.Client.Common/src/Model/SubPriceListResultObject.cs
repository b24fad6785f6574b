using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// One page of the DDS product list: the symbols follow the group name as arguments.
    /// </summary>
    public class SubPriceListResultObject
    {
        // The group to ask for next; empty on the last page.
        public string NextGroup { get; set; }

        public List<string> Symbols { get; set; }

        public static SubPriceListResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            SubPriceListResultObject result = new SubPriceListResultObject();
            MessageTO to = MessageParser.Parse(message, MessageHeader.CMD_Image);
            result.Symbols = to.Arguments.GetRange(1, to.Arguments.Count - 1);
            if (to.Attributes.ContainsKey(441))
            {
                result.NextGroup = to.Attributes[441];
            }

            return result;
        }
    }
}
