/*
 * Removes characters that are not valid in XML from text sent to the group chat server, and logs
 * whatever was removed.
 */
namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    internal sealed class XmlSanitizationStrategy : ISanitizationStrategy
    {
        private readonly IXmlSanitizer xmlSanitizer;

        public XmlSanitizationStrategy(IXmlSanitizer xmlSanitizer)
        {
            AssertionHelper.NotNull(xmlSanitizer, nameof(xmlSanitizer));
            this.xmlSanitizer = xmlSanitizer;
        }

        /// <summary>
        /// The input must not be null. Valid input is returned as the same string with no logging.
        /// </summary>
        public string Sanitize(string input)
        {
            AssertionHelper.NotNull(input, nameof(input));

            if (this.xmlSanitizer.IsValidXmlString(input))
            {
                return input;
            }

            Logger.Verbose("Performing sanitization of invalid XML characters on input string of length '{0}' as invalid characters were detected.", input.Length);
            var sanitizationResult = this.xmlSanitizer.StripInvalidXmlCharacters(input);
            // The removed characters themselves are logged, joined with ", ", next to the original
            // length.
            Logger.Warn("The following characters have been stripped from a given input part of length '{0}' as they are not valid XML characters and incompatible with the persistent/group chat server: '{1}'.", input.Length, string.Join(", ", sanitizationResult.InvalidCharacters));
            return sanitizationResult.SanitizedXml;
        }
    }
}
