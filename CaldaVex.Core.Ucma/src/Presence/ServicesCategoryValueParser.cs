using System;
using System.IO;
using System.Xml;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Defines a presence category parser which parses the client endpoint ID from the services category.
    /// </summary>
    internal sealed class ServicesCategoryValueParser : IPresenceCategoryParser<ServicesCategoryValue>
    {
        //
        // The XML node and attribute names for capabilities
        //
        private const string CapabilitiesNodeName = "capabilities";
        private const string TextChildNodeName = "text";
        private const string PreferredEndpointIdAttributeName = "preferredEndpointId";

        /// <summary>
        /// Parses the specified presence category with metadata to extract the client endpoint ID.
        /// </summary>
        /// <param name="presenceCategoryWithMetadata">The presence category with metadata to be parsed</param>
        /// <returns>The services category value which was parsed from the presence category, or null if nothing was parsed</returns>
        public ServicesCategoryValue Parse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata)
        {
            // Any later return of null means no endpoint was found or the XML failed to parse; the
            // two cases look the same to the caller.
            AssertionHelper.NotNull(presenceCategoryWithMetadata, "presenceCategoryWithMetadata");

            string containerData = presenceCategoryWithMetadata.CreateInnerDataXml();
            // Whitespace-only data returns null here, before the XML load, which would otherwise
            // throw.
            if (containerData == null || containerData.Trim().Length == 0)
            {
                return null;
            }

            //
            // Prepare to attempt parsing the container data as XML
            //
            try
            {
                var stringReader = new StringReader(containerData);
                // A null resolver and prohibited DTD processing stop the presence data from
                // pulling in external entities or declaring a DTD.
                var xmlDocument = new XmlDocument {XmlResolver = null};
                var xmlReader = new XmlTextReader(stringReader) { DtdProcessing = DtdProcessing.Prohibit };
                xmlDocument.Load(xmlReader);
                // The readers are closed only on success; when Load throws, the catch below skips
                // these lines.
                xmlReader.Close();
                stringReader.Close();

                //
                // Iterate over all root child nodes
                //
                foreach (XmlNode rootChildNode in xmlDocument.ChildNodes)
                {
                    //
                    // Iterate over all container child nodes
                    //
                    foreach (XmlNode containerChildNode in rootChildNode.ChildNodes)
                    {
                        //
                        // Iterate over all container node child nodes
                        //
                        foreach (XmlNode containerNodeChildNode in containerChildNode.ChildNodes)
                        {
                            //
                            // Search capability nodes
                            //
                            if (string.Equals(containerNodeChildNode.Name, CapabilitiesNodeName, StringComparison.Ordinal))
                            {
                                //
                                // Iterate over all capability child nodes
                                //
                                foreach (XmlNode childNode in containerNodeChildNode.ChildNodes)
                                {
                                    //
                                    // Search text nodes
                                    //
                                    if (string.Equals(childNode.Name, TextChildNodeName, StringComparison.Ordinal))
                                    {
                                        //
                                        // Return the preferred endpoint ID from the first matching attribute
                                        //
                                        var bodyNode = childNode;
                                        // Only element nodes have an attribute collection, so a
                                        // text node named "text" is skipped here. For other node
                                        // types, Attributes is null.
                                        if (bodyNode.Attributes == null)
                                        {
                                            continue;
                                        }

                                        // The search is fixed at four levels: document child,
                                        // container child, capabilities, then text. The first
                                        // preferredEndpointId found in document order is returned.
                                        foreach (XmlAttribute attribute in bodyNode.Attributes)
                                        {
                                            if (string.Equals(attribute.Name, PreferredEndpointIdAttributeName,
                                                StringComparison.Ordinal))
                                            {
                                                return new ServicesCategoryValue
                                                {
                                                    PreferredEndpointId = attribute.Value
                                                };
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (XmlException ex)
            {
                // Only XmlException is caught, and it is logged with the raw data. Other exception
                // types reach the caller.
                Logger.Error("Failed to process contact card category '{0}'. See the exception for details.", ex, containerData);
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified presence category can be parsed or not based on its name.
        /// </summary>
        /// <param name="presenceCategoryWithMetadata">The presence category with metadata from which to retrieve a name</param>
        /// <returns>True if the category can be parsed, false otherwise</returns>
        public bool CanParse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata)
        {
            // Matching is ordinal and case-sensitive, so "Services" is not parsed. A null Name
            // throws rather than returning false.
            return presenceCategoryWithMetadata != null
                   && presenceCategoryWithMetadata.Name.Equals("services", StringComparison.Ordinal);
        }
    }
}
