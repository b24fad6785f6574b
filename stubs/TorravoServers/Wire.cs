// Stand-in for the trading servers: writes replies in the protocol's text form.
using System;
using System.Collections.Generic;
using System.Globalization;
using Torravo.Client.Common;
using Torravo.Client.Common.Base;

namespace TorravoServers
{
    public static class Wire
    {
        /// <summary>
        /// Composes command, arguments and number/value pairs. Floats are written so that they
        /// parse back, bools as 1/0 and enums as their number.
        /// </summary>
        public static string Compose(string command, IEnumerable<string> arguments, params object[] pairs)
        {
            MessageTO to = new MessageTO();
            to.Command = command;
            if (arguments != null) to.Arguments.AddRange(arguments);
            for (int i = 0; i < pairs.Length; i += 2)
            {
                to.Attributes[(int)pairs[i]] = Text(pairs[i + 1]);
            }
            return MessageComposer.Compose(to);
        }

        public static string Error(int code, string text)
        {
            return Compose(MessageHeader.CMD_Error, null, 60, code, 61, text);
        }

        private static string Text(object value)
        {
            if (value is float) return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is bool) return (bool)value ? "1" : "0";
            if (value is Enum) return Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
