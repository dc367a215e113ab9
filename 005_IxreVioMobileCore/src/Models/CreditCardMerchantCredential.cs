/*
 * Holds the settings for one credit card merchant account and has no behavior: account id and
 * token, branch, merchant name, terminal id and the user login tied to it.
 */
using System;

namespace IxreVio.MobileCore.Models
{
    public class CreditCardMerchantCredential
    {
        public string AccountId { get; set; }
        public string AccountToken { get; set; }
        public string Branch { get; set; }
        public Guid CreditCardCredentialId { get; set; }

        public string Description { get; set; }

        public bool IsDefaultUser { get; set; }
        /// <summary>
        /// MerchantAccountType and Type are raw byte codes, and no enum is applied to them here.
        /// </summary>
        public byte MerchantAccountType { get; set; }
        public string MerchantName { get; set; }
        public string TerminalId { get; set; }
        public string TimsUser { get; set; }
        public byte Type { get; set; }
        public string UserId { get; set; }
        public string UserPassword { get; set; }
    }
}
