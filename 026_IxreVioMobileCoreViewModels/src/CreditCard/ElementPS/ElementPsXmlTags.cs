/*
 * Gathers the element names used on both sides of the exchange: ElementPsSerializer builds request
 * elements with them and looks up reply elements with them after namespaces are stripped. Each
 * name is a static getter-only property returning a fixed literal, so changing one changes what is
 * sent or searched for.
 */
namespace IxreVio.MobileCore.ViewModels.CreditCard.ElementPS
{
    /// <summary>
    /// Declared abstract and holds only static members, so it is used through the type name and
    /// cannot be instantiated.
    /// </summary>
    public abstract class ElementPsXmlTags
    {
        public static string AcceptorIdTag => "AcceptorID";
        public static string AccountIdTag => "AccountID";
        public static string AccountTokenTag => "AccountToken";
        public static string ApplicationIdTag => "ApplicationID";
        public static string ApplicationNameTag => "ApplicationName";
        public static string ApplicationTag => "Application";
        public static string ApplicationVersionTag => "ApplicationVersion";
        public static string AutoReturnTag => "AutoReturn";
        public static string CardholderPresentCodeTag => "CardholderPresentCode";
        public static string CardInputCodeTag => "CardInputCode";
        public static string CardPresentCodeTag => "CardPresentCode";
        public static string CredentialsTag => "Credentials";
        public static string CVVPresenceCodeTag => "CVVPresenceCode";
        public static string CVVRequiredTag => "CVVRequired";
        public static string DeviceTag => "Device";
        public static string EmbeddedTag => "Embedded";
        /// <summary>
        /// This and ExpressResponseMessageTag are read under the Response element of a setup reply.
        /// </summary>
        public static string ExpressResponseCodeTag => "ExpressResponseCode";
        public static string ExpressResponseMessageTag => "ExpressResponseMessage";
        public static string MotoECICodeTag => "MotoECICode";
        public static string PaymentAccountReferenceNumberTag => "PaymentAccountReferenceNumber";
        public static string PaymentAccountTag => "PaymentAccount";
        public static string PaymentAccountTypeTag => "PaymentAccountType";
        public static string ResponseTag => "Response";
        public static string TerminalCapabilityCodeTag => "TerminalCapabilityCode";
        public static string TerminalEnvironmentCodeTag => "TerminalEnvironmentCode";
        public static string TerminalIdTag => "TerminalID";
        public static string TerminalTag => "Terminal";
        /// <summary>
        /// Looked up inside the Transaction element; its value becomes the TransactionSetupId key
        /// element.
        /// </summary>
        public static string TransactionSetupIdTag => "TransactionSetupID";
        public static string TransactionSetupMethodTag => "TransactionSetupMethod";
        /// <summary>
        /// Names both the request root and the nested options block inside it.
        /// </summary>
        public static string TransactionSetupTag => "TransactionSetup";
        public static string TransactionTag => "Transaction";
    }
}
