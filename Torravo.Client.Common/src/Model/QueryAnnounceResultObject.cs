/*
 * Converts one announcement between wire text and typed fields. ToString and Parse map the same
 * five attribute numbers to the same properties, so the two must change together.
 */
using System.Collections.Generic;
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// One announcement found by a query; the list window shows every property but Valid.
    /// </summary>
    public class QueryAnnounceResultObject
    {
        public bool Valid { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string PublishDate { get; set; }
        public string ExpireDate { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_QueryAnnounce;
            // Valid is written as "1" or "0" rather than through AttributeValues.Format, so Parse
            // compares the text at field 763 instead of reading a number.
            oMsg.Attributes.Add(763, Valid ? "1" : "0");
            oMsg.Attributes.Add(762, Title);
            oMsg.Attributes.Add(75, Content);
            oMsg.Attributes.Add(760, PublishDate);
            oMsg.Attributes.Add(761, ExpireDate);
            return MessageComposer.Compose(oMsg);
        }

        /// <summary>
        /// Empty input returns null. Valid is true only when field 763 is "1".
        /// </summary>
        public static QueryAnnounceResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            Dictionary<int, string> a = MessageParser.Parse(message, MessageHeader.CMD_QueryAnnounce).Attributes;
            QueryAnnounceResultObject result = new QueryAnnounceResultObject();
            result.Valid = a.Text(763) == "1";
            result.Title = a.Text(762);
            result.Content = a.Text(75);
            // Dates are kept as the text received, with no parsing, so their format is whatever
            // the sender used.
            result.PublishDate = a.Text(760);
            result.ExpireDate = a.Text(761);
            return result;
        }
    }
}
