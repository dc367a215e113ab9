/*
 * Holds one merchant account: account, terminal and user identifiers, a credential Guid and login
 * strings.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;
using System;

namespace IxreVio.Tims.Models
{
    public class Merchant
    {
        public string AccountId { get; set; }
        public string AccountToken { get; set; }
        public string Branch { get; set; }
        public Guid CredentialId { get; set; }
        public bool IsDefaultUser { get; set; }
        public int MerchantAccountType { get; set; }
        public string MerchantName { get; set; }

        /// <summary>
        /// Newtonsoft.Json reads and writes this enum through MerchantTypeConverter instead of its
        /// default enum handling; MerchantAccountType is a separate plain int.
        /// </summary>
        [JsonConverter(typeof(MerchantTypeConverter))]
        public MerchantType MerchantType { get; set; }

        public string TerminalId { get; set; }
        public string TimsUser { get; set; }
        public string UserId { get; set; }
        public string UserPassword { get; set; }
    }
}
