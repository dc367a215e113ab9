/*
 * Builds the XML for a transaction setup request and reads replies for transaction setup and
 * payment account creation into ElementPsResponse objects. SerializeRequest and ParseResponse
 * dispatch on CreditCardRequestType. The request builder stacks five child blocks under one root
 * and takes the account, token, merchant name and terminal values from the
 * CreditCardMerchantCredential given at construction. Transaction setup replies arrive as XML,
 * while payment account creation replies are read from the query string of a URL. A reply that
 * cannot be read leaves the default response with code -1.
 */
using System;
using System.Xml.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard;

namespace IxreVio.MobileCore.ViewModels.CreditCard.ElementPS
{
    public class ElementPsSerializer : BaseCreditCardSerializer
    {
        /// <summary>
        /// Supplies the Credentials and Terminal values; the constructor stores whatever instance
        /// is passed to it.
        /// </summary>
        private readonly CreditCardMerchantCredential mMerchantCredential;

        public ElementPsSerializer(CreditCardMerchantCredential merchantCredential)
        {
            mMerchantCredential = merchantCredential;
        }

        public ICreditCardResponse ParsePaymentAccountCreateResponse(string urlResponse)
        {
            var elementPsResponse = new ElementPsResponse();

            // Null or empty input returns the default response with code -1 and no key elements.
            if (!string.IsNullOrEmpty(urlResponse))
            {
                // The string must be an absolute URI; new Uri throws UriFormatException otherwise.
                var uri = new Uri(urlResponse);
                // UriEscaped keeps percent-encoding, so values such as the message stay escaped
                // after the split.
                var components = uri.GetComponents(UriComponents.Query, UriFormat.UriEscaped);
                var keyValueArray = components.Split('&');
                foreach (var keyValuePair in keyValueArray)
                {
                    var keyValuePairList = keyValuePair.Split('=');
                    // Pairs without exactly one '=' are skipped, as are keys not listed below. For
                    // "ExpressResponseCode=0&LastFour=1234" the result has code 0 and
                    // LastFourDigits "1234".
                    if (keyValuePairList.Length == 2)
                    {
                        switch (keyValuePairList[0])
                        {
                            case "ExpressResponseMessage":
                                elementPsResponse.Message = keyValuePairList[1];
                                break;
                            case "ExpressResponseCode":
                                // int.Parse throws FormatException on a non-numeric code.
                                elementPsResponse.ExpressResponseCode = int.Parse(keyValuePairList[1]);
                                break;
                            case "PaymentAccountID":
                                // Dictionary.Add throws ArgumentException if the same key appears
                                // twice in the query.
                                elementPsResponse.KeyElements.Add(ResponseKeyElementType.PaymentAccountId, keyValuePairList[1]);
                                break;
                            case "LastFour":
                                elementPsResponse.KeyElements.Add(ResponseKeyElementType.LastFourDigits, keyValuePairList[1]);
                                break;
                        }
                    }
                }
            }
            return elementPsResponse;
        }

        public override ICreditCardResponse ParseResponse(CreditCardRequestType requestType, string response)
        {
            ICreditCardResponse creditCardResponse;
            switch (requestType)
            {
                case CreditCardRequestType.TransactionSetupRequest:
                    creditCardResponse = _ParseTransactionSetupResponse(response);
                    break;

                case CreditCardRequestType.PaymentAccountCreate:
                    creditCardResponse = ParsePaymentAccountCreateResponse(response);
                    break;

                // Any request type without a parser ends here with ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(requestType), requestType, null);
            }

            // Guarantees a non-null result even if a parser returned null.
            return creditCardResponse ?? (new ElementPsResponse());
        }

        public override XElement SerializeRequest(CreditCardRequestType requestType)
        {
            XElement request;
            switch (requestType)
            {
                case CreditCardRequestType.TransactionSetupRequest:
                    request = _SerializerTransactionSetupRequest();
                    break;
                // Only TransactionSetupRequest can be serialized; PaymentAccountCreate has a
                // parser but no request builder here.
                default:
                    throw new ArgumentOutOfRangeException(nameof(requestType), requestType, null);
            }

            return request;
        }

        private XElement _CreateApplicationClassXml(XNamespace nameSpace)
        {
            return new XElement(nameSpace + ElementPsXmlTags.ApplicationTag,
                                CreateElement(ElementPsXmlTags.ApplicationIdTag, "APPLICATION_ID", nameSpace),
                                CreateElement(ElementPsXmlTags.ApplicationNameTag, "TIMS", nameSpace),
                                CreateElement(ElementPsXmlTags.ApplicationVersionTag, "3.4.5", nameSpace));
        }

        private XElement _CreateCredentialsClassXml(XNamespace nameSpace)
        {
            // AcceptorID is filled from MerchantName, not from a separate acceptor field.
            return new XElement(nameSpace + ElementPsXmlTags.CredentialsTag,
                                CreateElement(ElementPsXmlTags.AccountIdTag, mMerchantCredential.AccountId, nameSpace),
                                CreateElement(ElementPsXmlTags.AccountTokenTag, mMerchantCredential.AccountToken, nameSpace),
                                CreateElement(ElementPsXmlTags.AcceptorIdTag, mMerchantCredential.MerchantName, nameSpace));
        }

        private XElement _CreatePaymentAccountClassXml(XNamespace nameSpace)
        {
            // The reference number joins the month, day, year, hour, minute and second of local
            // time with no zero padding, so month 1 with day 12 and month 11 with day 2 both start
            // with 112.
            return new XElement(nameSpace + ElementPsXmlTags.PaymentAccountTag,
                                CreateElement(ElementPsXmlTags.PaymentAccountTypeTag, 0, nameSpace),
                                CreateElement(ElementPsXmlTags.PaymentAccountReferenceNumberTag, $"{DateTime.Now.Month}{DateTime.Now.Day}{DateTime.Now.Year}{DateTime.Now.Hour}{DateTime.Now.Minute}{DateTime.Now.Second}", nameSpace));
        }

        private XElement _CreateTerminalClassXml(XNamespace nameSpace)
        {
            return new XElement(nameSpace + ElementPsXmlTags.TerminalTag,
                                CreateElement(ElementPsXmlTags.TerminalIdTag, mMerchantCredential.TerminalId, nameSpace),
                                CreateElement(ElementPsXmlTags.CardPresentCodeTag, "3", nameSpace),
                                CreateElement(ElementPsXmlTags.CardholderPresentCodeTag, "3", nameSpace),
                                CreateElement(ElementPsXmlTags.CardInputCodeTag, "0", nameSpace),
                                CreateElement(ElementPsXmlTags.CVVPresenceCodeTag, "0", nameSpace),
                                CreateElement(ElementPsXmlTags.MotoECICodeTag, "2", nameSpace),
                                CreateElement(ElementPsXmlTags.TerminalCapabilityCodeTag, "5", nameSpace),
                                CreateElement(ElementPsXmlTags.TerminalEnvironmentCodeTag, "2", nameSpace));
        }

        private XElement _CreateTransactionSetupClassXml(XNamespace nameSpace)
        {
            return new XElement(nameSpace + ElementPsXmlTags.TransactionSetupTag,
                CreateElement(ElementPsXmlTags.TransactionSetupMethodTag, 7, nameSpace),
                CreateElement(ElementPsXmlTags.EmbeddedTag, "1", nameSpace),
                CreateElement(ElementPsXmlTags.DeviceTag, "1", nameSpace),
                CreateElement(ElementPsXmlTags.AutoReturnTag, "0", nameSpace),
                CreateElement(ElementPsXmlTags.CVVRequiredTag, "0", nameSpace));
        }

        private static ICreditCardResponse _ParseTransactionSetupResponse(string response)
        {
            ElementPsResponse creditCardResponse = new ElementPsResponse();
            // Namespaces are stripped so that the plain tag names from ElementPsXmlTags match the
            // reply's elements.
            var xml = ParseAndCleanXml(response);
            var container = RemoveAllNamespaces(xml.Root);
            var responseData = container?.Element(ElementPsXmlTags.ResponseTag);
            // Without a Response element, the default response with code -1 is returned.
            if (responseData != null)
            {
                var message = RetrieveElement(ElementPsXmlTags.ExpressResponseMessageTag, responseData);
                // int.Parse throws if the code text is not a number.
                var code = int.Parse(RetrieveElement(ElementPsXmlTags.ExpressResponseCodeTag, responseData));
                var transaction = responseData.Element(ElementPsXmlTags.TransactionTag);
                var setupId = RetrieveElement(ElementPsXmlTags.TransactionSetupIdTag, transaction);
                // Replaces the default response so that the message and code come from the reply.
                creditCardResponse = new ElementPsResponse(message, code);

                // TransactionSetupId is added only when a setup id was found, so KeyElements has
                // to be checked before reading it.
                if (setupId != null)
                {
                    creditCardResponse.KeyElements.Add(ResponseKeyElementType.TransactionSetupId, setupId);
                }
            }

            return creditCardResponse;
        }

        private XElement _SerializerTransactionSetupRequest()
        {
            XNamespace nameSpace = @"https://transaction.elementexpress.com";
            // The root and the innermost block share the TransactionSetup tag. Child order is
            // Application, Credentials, Terminal, PaymentAccount, then the TransactionSetup
            // options, and every element is in the same namespace.
            var transactionSetup = new XElement(nameSpace + ElementPsXmlTags.TransactionSetupTag,
                _CreateApplicationClassXml(nameSpace),
                _CreateCredentialsClassXml(nameSpace),
                _CreateTerminalClassXml(nameSpace),
                _CreatePaymentAccountClassXml(nameSpace),
                _CreateTransactionSetupClassXml(nameSpace));

            return transactionSetup;
        }
    }
}
