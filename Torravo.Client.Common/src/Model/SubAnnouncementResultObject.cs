/*
 * Reads an announcement push from an image message into its recipient and its text, taking field
 * 13 and field 75 only when present.
 */
namespace Torravo.Client.Common.Model
{
    public class SubAnnouncementResultObject
    {
        // Who the announcement is for; "***" means everyone.
        public string Subscriber { get; set; }

        public string Announcement { get; set; }

        public static SubAnnouncementResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            SubAnnouncementResultObject result = new SubAnnouncementResultObject();
            MessageTO to = MessageParser.Parse(message, MessageHeader.CMD_Image);
            // ContainsKey guards the indexer, which throws KeyNotFoundException for a missing key;
            // a missing field leaves its property null.
            if (to.Attributes.ContainsKey(13))
            {
                result.Subscriber = to.Attributes[13];
            }

            if (to.Attributes.ContainsKey(75))
            {
                result.Announcement = to.Attributes[75];
            }

            return result;
        }
    }
}
