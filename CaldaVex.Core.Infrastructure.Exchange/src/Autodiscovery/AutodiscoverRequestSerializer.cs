/*
 * Builds the SOAP GetUserSettings request body sent to an Autodiscover endpoint, asking for the
 * internal and external EWS URLs of one mailbox. SerializeRequest escapes the endpoint URL and the
 * email address as XML text and fills them into a fixed template.
 */
using System;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Holds no state, so each call's output depends only on its two arguments.
    /// </summary>
    public sealed class AutodiscoverRequestSerializer : IAutodiscoverRequestSerializer
    {
        /// <summary>
        /// Placeholder {0} fills wsa:To with the endpoint URL and {1} fills a:Mailbox with the
        /// address. The template must contain no other braces, because String.Format treats them as
        /// format items.
        /// </summary>
        private const String RequestTemplate =
        @"<?xml version=""1.0"" encoding=""utf-8""?>
        <soap:Envelope xmlns:a=""http://schemas.microsoft.com/exchange/2010/Autodiscover""
        xmlns:wsa=""http://www.w3.org/2005/08/addressing""
        xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""
        xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"">
            <soap:Header>
                <a:RequestedServerVersion>Exchange2010</a:RequestedServerVersion>
                <wsa:Action>http://schemas.microsoft.com/exchange/2010/Autodiscover/Autodiscover/GetUserSettings</wsa:Action>
                <wsa:To>{0}</wsa:To>
            </soap:Header>
            <soap:Body>
                <a:GetUserSettingsRequestMessage xmlns:a=""http://schemas.microsoft.com/exchange/2010/Autodiscover"">
                    <a:Request>
                        <a:Users>
                            <a:User>
                                <a:Mailbox>{1}</a:Mailbox>
                            </a:User>
                        </a:Users>
                        <a:RequestedSettings>
                            <a:Setting>InternalEwsUrl</a:Setting>
                            <a:Setting>ExternalEwsUrl</a:Setting>
                        </a:RequestedSettings>
                    </a:Request>
                </a:GetUserSettingsRequestMessage>
            </soap:Body>
        </soap:Envelope>";

        public String SerializeRequest(String emailAddress, String autodiscoverUrl)
        {
            AssertionHelper.NotNullOrEmpty(emailAddress, "emailAddress");
            AssertionHelper.NotNullOrEmpty(autodiscoverUrl, "autodiscoverUrl");

            var sanitizedAutodiscoverUrl = Sanitize(autodiscoverUrl);
            var sanitizedEmailAddress = Sanitize(emailAddress);
            // Escaping happens before formatting, since escaping the finished string would also
            // escape the template's own markup. For example, an address containing "a&b" is
            // inserted as "a&amp;b".
            return String.Format(RequestTemplate, sanitizedAutodiscoverUrl, sanitizedEmailAddress);
        }

        /// <summary>
        /// Wraps the value as the text of a throwaway element and returns that text node's string
        /// form, which is the escaped text without the surrounding tags. The output suits element
        /// content, which is where both placeholders sit.
        /// </summary>
        private static String Sanitize(String value)
        {
            AssertionHelper.NotNull(value, "value");

            // Sanitize redirect URL using XElement methodology, which escapes all illegal characters like <, >, & etc.
            // https://docs.microsoft.com/de-de/dotnet/standard/linq/linq-xml-overview#how-linq-to-xml-simplifies-character-escaping
            return new XElement("data", value).Nodes().First().ToString();
        }
    }
}
