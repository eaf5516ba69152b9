/*
 * Holds a flat map of named string, int, long and boolean values and converts it to and from XML
 * property elements, each with name and type attributes and a value child in the property list
 * namespace. Values enter through the typed Add overloads or through ReadXml, which replaces the
 * whole map. The typed getters read values back and throw when the key is absent or the stored
 * type does not match. WriteXml writes both int and long as numeric, so reading the output back
 * stores each number as int when it fits and as long otherwise.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using CaldaVex.Core.Common.Runtime;
using IXmlSerializable = System.Xml.Serialization.IXmlSerializable;

namespace CaldaVex.Core.Ucma.Preferences
{
    [XmlRoot(ElementName = "propertyList", Namespace = Namespace)]
    public sealed class PropertyList : IPropertyList, IXmlSerializable
    {
        /// <summary>
        /// Used both as the XmlRoot namespace and for every property and value element that is read
        /// or written.
        /// </summary>
        private const string Namespace = "http://schemas.microsoft.com/2010/12/sip/propertyList";

        /// <summary>
        /// ReadXml compares these type names against the lower-cased type attribute, so input
        /// matching ignores letter case while output always uses these lower-case forms.
        /// </summary>
        private const string TypeString = "string";

        private const string TypeNumeric = "numeric";

        private const string TypeBoolean = "boolean";

        /// <summary>
        /// Values are boxed as string, int, long or bool only, the same types the getters and
        /// WriteXml recognize; string keys use the default case-sensitive comparer.
        /// </summary>
        private readonly IDictionary<string, object> properties = new Dictionary<string, object>();

        public void Add(string key, string value)
        {
            AssertionHelper.NotNullOrEmpty(key, "key");
            AssertionHelper.NotNull(value, "value");

            // Dictionary.Add throws ArgumentException for a key that already exists, so each key
            // can be added only once whatever its value type.
            properties.Add(key, value);
        }

        public void Add(string key, int value)
        {
            AssertionHelper.NotNullOrEmpty(key, "key");

            properties.Add(key, value);
        }

        public void Add(string key, long value)
        {
            AssertionHelper.NotNullOrEmpty(key, "key");

            properties.Add(key, value);
        }

        public void Add(string key, bool value)
        {
            AssertionHelper.NotNullOrEmpty(key, "key");

            properties.Add(key, value);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Key is asserted to be not null, empty or whitespace inline.")]
        public string GetString(string key)
        {
            AssertionHelper.NotNullOrEmpty(key, "key");

            object value;
            if (!properties.TryGetValue(key, out value))
            {
                throw new SettingsPropertyNotFoundException("Could not find property for key: '" + key + "'.");
            }

            // Only a stored string succeeds; numbers and booleans are not converted to text.
            var stringValue = value as string;
            if (stringValue == null)
            {
                throw new InvalidCastException(String.Format("Could not cast value '{0}' for key '{1}' as a integer.", value, key));
            }

            return stringValue;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Key is asserted to be not null, empty or whitespace inline.")]
        public int GetInteger(string key)
        {
            AssertionHelper.NotNullOrEmpty(key, "key");

            object value;
            if (!properties.TryGetValue(key, out value))
            {
                throw new SettingsPropertyNotFoundException("Could not find property for key: '" + key + "'.");
            }

            // A stored int is returned as is. A stored long is accepted only when it is at most
            // Int32.MaxValue: a long of 5 returns 5, while 3000000000 throws InvalidCastException.
            var integerValue = value as int?;
            if (integerValue == null)
            {
                var longValue = value as long?;
                if (longValue != null && longValue <= Int32.MaxValue)
                {
                    return Convert.ToInt32(longValue.Value);
                }

                throw new InvalidCastException(String.Format("Could not cast value '{0}' for key '{1}' as a integer.", value, key));
            }

            return integerValue.Value;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Key is asserted to be not null, empty or whitespace inline.")]
        public long GetLong(string key)
        {
            AssertionHelper.NotNullOrEmpty(key, "key");

            object value;
            if (!properties.TryGetValue(key, out value))
            {
                throw new SettingsPropertyNotFoundException("Could not find property for key: '" + key + "'.");
            }

            // A stored int widens to long, so GetLong reads any numeric value; strings and
            // booleans throw InvalidCastException.
            var longValue = value as long?;
            if (longValue == null)
            {
                var integerValue = value as int?;
                if (integerValue != null)
                {
                    return integerValue.Value;
                }

                throw new InvalidCastException(String.Format("Could not cast value '{0}' for key '{1}' as a long.", value, key));
            }

            return longValue.Value;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Key is asserted to be not null, empty or whitespace inline.")]
        public bool GetBoolean(string key)
        {
            AssertionHelper.NotNullOrEmpty(key, "key");

            object value;
            if (!properties.TryGetValue(key, out value))
            {
                throw new SettingsPropertyNotFoundException("Could not find property for key: '" + key + "'.");
            }

            // There is no conversion from strings or numbers; only a stored bool succeeds.
            var booleanValue = value as bool?;
            if (booleanValue == null)
            {
                throw new InvalidCastException(String.Format("Could not cast value '{0}' for key '{1}' as a boolean.", value, key));
            }

            return booleanValue.Value;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Key is asserted to be not null, empty or whitespace inline.")]
        public bool ContainsKey(string key)
        {
            AssertionHelper.NotNullOrEmpty(key, "key");

            return properties.ContainsKey(key);
        }

        public XmlSchema GetSchema()
        {
            // Null is the expected result for IXmlSerializable; no schema is provided.
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Reader is asserted to be not null inline.")]
        public void ReadXml(XmlReader reader)
        {
            AssertionHelper.NotNull(reader, "reader");

            // Clearing first makes ReadXml replace the earlier contents rather than merge with
            // them.
            properties.Clear();

            // Only the direct property children of the loaded root are examined; deeper elements
            // are ignored.
            var xmlElement = XElement.Load(reader);

            var propertyElements = xmlElement.Elements(XName.Get("property", Namespace));
            foreach (var propertyElement in propertyElements)
            {
                var valueElement = propertyElement.Element(XName.Get("value", Namespace));
                var nameAttribute = propertyElement.Attribute("name");
                var typeAttribute = propertyElement.Attribute("type");

                // A property that lacks a value element, a name or a type attribute is skipped
                // silently, and so is one with an empty name or type.
                if (valueElement != null && typeAttribute != null && nameAttribute != null)
                {
                    var value = valueElement.Value;
                    var key = nameAttribute.Value;
                    var type = typeAttribute.Value;

                    if (!String.IsNullOrEmpty(key) && !String.IsNullOrEmpty(type))
                    {
                        // An unknown type string matches no case, so that property is dropped.
                        switch (type.ToLower(CultureInfo.InvariantCulture))
                        {
                            case TypeString:
                                // A repeated name makes Dictionary.Add throw ArgumentException,
                                // which ends the read with only the entries added so far.
                                properties.Add(key, value);
                                break;
                            case TypeNumeric:
                                int integerValue;
                                // Numbers are stored as int where possible: "42" is stored as int,
                                // "3000000000" fails Int32 parsing and is stored as long, and text
                                // that fits neither is dropped.
                                if (Int32.TryParse(value, out integerValue))
                                {
                                    properties.Add(key, integerValue);
                                }
                                else
                                {
                                    long longValue;
                                    if (Int64.TryParse(value, out longValue))
                                    {
                                        properties.Add(key, longValue);
                                    }
                                }

                                break;
                            case TypeBoolean:
                                bool booleanValue;
                                // Boolean.TryParse accepts true and false in any letter case; any
                                // other text is dropped.
                                if (Boolean.TryParse(value, out booleanValue))
                                {
                                    properties.Add(key, booleanValue);
                                }
                                break;
                        }
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Writer is asserted to be not null inline.")]
        public void WriteXml(XmlWriter writer)
        {
            AssertionHelper.NotNull(writer, "writer");

            // Only property elements are written here; XmlSerializer writes the enclosing
            // propertyList root element from the XmlRoot attribute.
            foreach (var kvp in properties)
            {
                string type;

                if (kvp.Value is string)
                {
                    type = TypeString;
                }
                else if (kvp.Value is bool)
                {
                    type = TypeBoolean;
                }
                else if (kvp.Value is int || kvp.Value is long)
                {
                    type = TypeNumeric;
                }
                else
                {
                    continue;
                }

                var propertyElement = new XElement(XName.Get("property", Namespace));
                propertyElement.SetAttributeValue("name", kvp.Key);
                propertyElement.SetAttributeValue("type", type);
                // XElement formats the boxed value using XML conventions, so booleans become
                // lower-case true or false, which ReadXml parses back.
                propertyElement.Add(new XElement(XName.Get("value", Namespace), kvp.Value));

                propertyElement.WriteTo(writer);
            }
        }
    }
}
