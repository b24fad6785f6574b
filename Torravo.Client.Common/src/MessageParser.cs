using System;
using System.Globalization;

namespace Torravo.Client.Common
{
    /// <summary>
    /// Reads the text form "command|argument|...|number=value|...|" of one message.
    /// </summary>
    public static class MessageParser
    {
        private static string[] Split(string message)
        {
            return (message ?? string.Empty).TrimEnd('\r', '\n').TrimEnd('|').Split('|');
        }

        public static string ParseCommand(string message)
        {
            return Split(message)[0];
        }

        /// <summary>
        /// The first argument, or an empty string when the message has none.
        /// </summary>
        public static string ParseFirstArgument(string message)
        {
            MessageTO to = Parse(message, null);
            return to.Arguments.Count > 0 ? to.Arguments[0] : string.Empty;
        }

        /// <summary>
        /// Splits the message into command, arguments and attributes. A header other than null
        /// must match the command word.
        /// </summary>
        public static MessageTO Parse(string message, string header)
        {
            string[] fields = Split(message);
            MessageTO to = new MessageTO();
            to.Command = fields[0];
            if (header != null && to.Command != header)
            {
                throw new FormatException(string.Format("Expected a {0} message, got {1}", header, to.Command));
            }
            for (int i = 1; i < fields.Length; i++)
            {
                int eq = fields[i].IndexOf('=');
                int number;
                if (eq > 0 && int.TryParse(fields[i].Substring(0, eq), NumberStyles.None, CultureInfo.InvariantCulture, out number))
                {
                    to.Attributes[number] = fields[i].Substring(eq + 1);
                }
                else
                {
                    to.Arguments.Add(fields[i]);
                }
            }
            return to;
        }
    }
}
