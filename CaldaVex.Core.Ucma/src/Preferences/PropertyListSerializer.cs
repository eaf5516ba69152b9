/*
 * Converts property lists to and from compact XML strings through one XmlSerializer for
 * PropertyList, which in turn calls the ReadXml and WriteXml of PropertyList.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal sealed class PropertyListSerializer : IPropertyListSerializer
    {
        /// <summary>
        /// With no indentation and no XML declaration, the output is just the propertyList element
        /// on one line.
        /// </summary>
        private static readonly XmlWriterSettings Settings = new XmlWriterSettings
        {
            Indent = false,
            OmitXmlDeclaration = true
        };

        private readonly XmlSerializer underlyingSerializer;

        public PropertyListSerializer()
        {
            underlyingSerializer = new XmlSerializer(typeof(PropertyList));
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Property list is asserted to be not null inline.")]
        public string Serialize(IPropertyList propertyList)
        {
            AssertionHelper.NotNull(propertyList, "propertyList");

            var stringBuilder = new StringBuilder();
            underlyingSerializer.Serialize(XmlWriter.Create(stringBuilder, Settings), propertyList);
            return stringBuilder.ToString();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Data is asserted to be not null inline.")]
        public IPropertyList Deserialize(string data)
        {
            AssertionHelper.NotNull(data, "data");

            using (var stringReader = new StringReader(data))
            using (var xmlReader = new XmlTextReader(stringReader) { DtdProcessing = DtdProcessing.Prohibit })
            {
                // A DTD in the input makes the reader throw rather than process it; the result is
                // always a PropertyList, returned through its interface.
                return (PropertyList)underlyingSerializer.Deserialize(xmlReader);
            }
        }
    }
}
