namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    using System.IO;
    using System.Text;
    using System.Xml;
    using CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference;

    /// <summary>
    ///     Error formatter
    /// </summary>
    internal static class ErrorXmlFormatter
    {
        /// <summary>
        ///     Formats the error returned by EWS.
        /// </summary>
        /// <param name="responseMessageXml">
        ///     Inner xml from the response
        /// </param>
        /// <returns>The error XML as text, or an empty string if there is none.</returns>
        public static string FormatError(this ResponseMessageTypeMessageXml responseMessageXml)
        {
            // A null message, null element array or zero elements all give an empty string, so
            // callers get no null return.
            if (responseMessageXml?.Any == null || responseMessageXml.Any.Length == 0)
            {
                return string.Empty;
            }

            var errors = new StringBuilder();
            // Disposing the writer flushes its buffered output into the builder before it is read
            // below.
            using (var stringWriter = new StringWriter(errors))
            {
                using (var writer = new XmlTextWriter(stringWriter))
                {
                    // Elements are written one after another with no separator or root, so several
                    // elements give concatenated XML fragments.
                    foreach (var xmlElement in responseMessageXml.Any)
                    {
                        xmlElement.WriteTo(writer);
                    }
                }
            }

            // Read only after both writers are disposed, so no output is left in a buffer.
            return errors.ToString();
        }
    }
}
