/*
 * Holds an account's basic details and converts them to and from an "accountbasic" message, with
 * each field as one numbered attribute: 10, then 720 to 723. ToString and Parse use the same
 * numbers, so what one writes the other reads. A null field is written as an empty attribute such
 * as "720=", and Text reads that back as null.
 */
using System.Collections.Generic;
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    public class AccountBasicResultObject
    {
        public string AcctCode { get; set; }
        // "ROLE.SYNTHETICMEM" trades against CompanyCode, every other role against BrokerId
        public string PMERole { get; set; }
        public string CompanyCode { get; set; }
        public string BrokerId { get; set; }
        public string AccountName { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_AccountBasic;
            // Add throws if a key is already present, so each number must appear only once here.
            oMsg.Attributes.Add(10, AcctCode);
            oMsg.Attributes.Add(720, PMERole);
            oMsg.Attributes.Add(721, CompanyCode);
            oMsg.Attributes.Add(722, BrokerId);
            oMsg.Attributes.Add(723, AccountName);
            return MessageComposer.Compose(oMsg);
        }

        /// <summary>
        /// Empty input returns null; fields absent from the message stay null.
        /// </summary>
        public static AccountBasicResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            // Throws FormatException when the command word is not "accountbasic". Attributes
            // missing from the message come back as null through Text.
            Dictionary<int, string> a = MessageParser.Parse(message, MessageHeader.CMD_AccountBasic).Attributes;
            AccountBasicResultObject result = new AccountBasicResultObject();
            result.AcctCode = a.Text(10);
            result.PMERole = a.Text(720);
            result.CompanyCode = a.Text(721);
            result.BrokerId = a.Text(722);
            result.AccountName = a.Text(723);
            return result;
        }
    }
}
