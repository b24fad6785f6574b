using System.Collections.Generic;

namespace Torravo.Client.Common
{
    /// <summary>
    /// One protocol message: the command word, its arguments in order (the first one is the
    /// handle) and its numbered attributes.
    /// </summary>
    public class MessageTO
    {
        public string Command { get; set; }

        public List<string> Arguments { get; set; }

        public Dictionary<int, string> Attributes { get; set; }

        public MessageTO()
        {
            Arguments = new List<string>();
            Attributes = new Dictionary<int, string>();
        }
    }
}
