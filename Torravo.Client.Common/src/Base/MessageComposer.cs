/*
 * Turns a MessageTO into one text line: the command, each argument in order, then each attribute
 * as "number=value", every field followed by '|'. MessageParser.Parse drops the trailing '|' and
 * splits on '|' again, so the output reads back as the same message. For example, command
 * "password", argument "cash" and attribute 13 = "u" give "password|cash|13=u|".
 */
using System.Collections.Generic;
using System.Text;

namespace Torravo.Client.Common.Base
{
    /// <summary>
    /// Writes a MessageTO as "command|argument|...|number=value|...|", the form MessageParser reads.
    /// </summary>
    public static class MessageComposer
    {
        public static string Compose(MessageTO message)
        {
            StringBuilder sb = new StringBuilder(message.Command).Append('|');
            if (message.Arguments != null)
            {
                foreach (string argument in message.Arguments)
                {
                    sb.Append(argument).Append('|');
                }
            }
            // Values are appended as they are, so a null value gives an empty field such as
            // "13=|". An argument or value that contains '|' would read back as more than one
            // field.
            if (message.Attributes != null)
            {
                foreach (KeyValuePair<int, string> attribute in message.Attributes)
                {
                    sb.Append(attribute.Key).Append('=').Append(attribute.Value).Append('|');
                }
            }
            return sb.ToString();
        }
    }
}
