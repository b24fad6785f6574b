using System.Globalization;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// The "error" reply of SSM and ITS: a code and, when the server gives one, its text.
    /// </summary>
    public class ErrorResultObject
    {
        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public static ErrorResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            ErrorResultObject result = new ErrorResultObject();
            MessageTO to = MessageParser.Parse(message, MessageHeader.CMD_Error);
            if (to.Attributes.ContainsKey(60))
            {
                result.ErrorCode = int.Parse(to.Attributes[60], CultureInfo.InvariantCulture);
            }

            if (to.Attributes.ContainsKey(61))
            {
                result.ErrorMessage = to.Attributes[61];
            }

            return result;
        }
    }
}
