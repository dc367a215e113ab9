using System.Linq;
using System.Xml.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard;

namespace IxreVio.MobileCore.ViewModels.CreditCard
{
    /// <summary>
    /// Base implementation of the credit card serializer
    /// </summary>
    public abstract class BaseCreditCardSerializer : ICreditCardSerializer
    {
        /// <summary>
        /// Parses the response.
        /// </summary>
        /// <param name="requestType">Type of the request.</param>
        /// <param name="response">The response.</param>
        /// <returns>The parsed credit card response.</returns>
        public abstract ICreditCardResponse ParseResponse(CreditCardRequestType requestType, string response);

        /// <summary>
        /// Serializes the specified transaction object.
        /// </summary>
        /// <param name="requestType">Type of the request.</param>
        /// <returns>The serialized object.</returns>
        public abstract XElement SerializeRequest(CreditCardRequestType requestType);

        /// <summary>
        /// Creates a XML element and value
        /// </summary>
        /// <param name="tagName">Name of the XML tag.</param>
        /// <param name="tagValue">The XML tag value.</param>
        /// <param name="xmlns">The namespace to use if necessary</param>
        /// <returns>The XML element.</returns>
        protected XElement CreateElement(string tagName, string tagValue, XNamespace xmlns = null)
        {
            // An empty or null value yields null, and XElement ignores null content, so optional
            // tags drop out of the request instead of being sent empty.
            return !string.IsNullOrEmpty(tagValue) 
                ? new XElement((xmlns == null ? XNamespace.None + tagName : xmlns + tagName), tagValue) 
                : null;
        }

        /// <summary>
        /// Creates a XML element and value
        /// </summary>
        /// <param name="tagName">Name of the XML tag.</param>
        /// <param name="tagValue">The XML tag value.</param>
        /// <param name="xmlns">The namespace to use if necessary</param>
        /// <returns>The XML element.</returns>
        protected XElement CreateElement(string tagName, int tagValue, XNamespace xmlns = null)
        {
            // Integers are always emitted, and zero becomes "0", unlike the string overload, which
            // omits empty values.
            return  new XElement((xmlns ?? XNamespace.None) + tagName, tagValue);
        }

        /// <summary>
        /// Parses the and clean xml into an xml document object
        /// </summary>
        protected static XDocument ParseAndCleanXml(string xml)
        {
            return XDocument.Parse(xml);
        }

        /// <summary>
        /// Removes all namespaces from the xml
        /// </summary>
        /// <param name="xmlDocument">The XML document to remove namespaces</param>
        protected static XElement RemoveAllNamespaces(XElement xmlDocument)
        {
            if (xmlDocument.HasElements)
            {
                // Only element names are rebuilt, so every attribute is dropped and tag lookups
                // can use plain local names.
                return new XElement(xmlDocument.Name.LocalName, xmlDocument.Elements().Select(RemoveAllNamespaces));
            }

            // Leaf elements keep their text value. Mixed text beside child elements is lost,
            // because only the children are copied.
            return new XElement(xmlDocument.Name.LocalName) { Value = xmlDocument.Value };
        }

        /// <summary>
        /// Retrieves the XML element value from the specified tag name and xml document
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        /// <param name="xml">The XML to search.</param>
        /// <returns>Null if the element did not exist</returns>
        protected static string RetrieveElement(string tagName, XElement xml)
        {
            string result = null;
            XElement containingElement = xml.Element(tagName);
            if(containingElement != null)
            {
                // The second lookup can only return the element already found, so any non-null
                // match returns its Value, which may be empty. Null means only that the tag is
                // absent.
                result = xml.Element(tagName) == null ? null : containingElement.Value;
            }

            return result;
        }
    }
}
