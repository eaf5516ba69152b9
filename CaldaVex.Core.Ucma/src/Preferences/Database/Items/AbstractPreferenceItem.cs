/*
 * Wraps an XML item element made of named member children, each holding its data as a type string
 * and a value string in attributes. A subclass either parses default XML in its constructor or
 * calls Init with an existing element. The protected helpers find a member by exact name among the
 * direct children, convert its value text to a CLR object keyed by the type string, and write
 * values back as text. GetXml stamps the element's name attribute with the caller's index and
 * returns the same element, not a copy.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    /// <summary>
    /// Base for logical preferences in the database.
    /// </summary>
    internal abstract class AbstractPreferenceItem
    {
        #region Protected Properties

        /// <summary>
        /// Stays null after the parameterless constructor until Init runs. While it is null, the
        /// getter helper returns null and the setter does nothing, but GetMemberNode throws.
        /// </summary>
        protected XElement Root { get; set; }

        #endregion

        #region Public Methods

        public virtual XElement GetXml(int index, Labels.IPreferencesLabel parentLabel)
        {
            // The index replaces the element's name attribute, so renumbering items only means
            // calling this with their new positions.
            Root.SetAttributeValue(NameAttribute, index);

            return Root;
        }

        public virtual AbstractPreferenceItem Init(XElement root)
        {
            InitializeFromXml(root);

            return this;
        }

        public virtual bool IsValid()
        {
            return true;
        }

        #endregion

        #region Protected Constructors

        protected AbstractPreferenceItem()
        {
        }

        protected AbstractPreferenceItem(string defaultXml)
        {
            InitializeFromXml(defaultXml);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Year 1 and year 1001 map to fixed strings whatever their month, day and time. Other
        /// dates use three millisecond digits and a literal Utc suffix, without converting the
        /// value to UTC first. Non-dates use ToString, so enums are written by name and a null
        /// value throws NullReferenceException.
        /// </summary>
        protected static string ConvertAttributeValueToString(object value)
        {
            if (value is DateTime)
            {
                if (((DateTime)value).Year == 1)
                {
                    return Year1MsDateString;
                }
                else if (((DateTime)value).Year == 1001)
                {
                    return Year1001DateString;
                }

                return ((DateTime)value).ToString(DateTimeToStringFormat, CultureInfo.InvariantCulture);
            }

            return value.ToString();
        }

        protected void InitializeFromXml(XElement root)
        {
            Root = root;
        }

        protected void InitializeFromXml(string xml)
        {
            InitializeFromXml(XElement.Parse(xml));
        }

        /// <summary>
        /// Unknown type strings, including S.String and an empty type, return the text unchanged.
        /// Parsed dates come back with Kind Utc, while the year 1 shortcut has Kind Unspecified.
        /// Text such as 1001-1-1 0:0:0.0 Utc does not hit the prefix check, because its second
        /// character is 0.
        /// </summary>
        protected virtual object ConvertAttributeValueFromString(string value, string type)
        {
            switch (type)
            {
                case IntType:
                    return Convert.ToInt32(value);

                case LongType:
                    return Convert.ToInt64(value);

                case UnsignedlongType:
                    return Convert.ToUInt64(value);

                case BoolType:
                    return Convert.ToBoolean(value);

                case DateTimeType:
                    if (value.StartsWith(Year1DateStringPrefix, StringComparison.Ordinal)) {
                        // Special case: 1-1-1 0:0:0.0 Utc is not parseable, so emulate it
                        return new DateTime(1, 1, 1, 0, 0, 0);
                    }

                    return DateTime.ParseExact(
                            value,
                            DateTimeFromStringFormats,
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            }

            return value;
        }

        /// <summary>
        /// Returns null for a null Root, a missing member, or a missing or empty value attribute.
        /// Otherwise the value text and its type string go through the virtual converter, so
        /// subclasses can add types. A missing type attribute becomes an empty string, which leaves
        /// the value as text.
        /// </summary>
        protected object GetMemberAttributeValue(string name)
        {
            if (Root == null)
            {
                return null;
            }

            var memberNode = GetMemberNode(name);
            if (memberNode == null)
            {
                return null;
            }

            var strValue = memberNode.Attribute(ValueAttribute) != null ? memberNode.Attribute(ValueAttribute).Value : string.Empty;
            if (string.IsNullOrEmpty(strValue))
            {
                return null;
            }

            var strType = memberNode.Attribute(TypeAttribute) != null ? memberNode.Attribute(TypeAttribute).Value : string.Empty;
            return ConvertAttributeValueFromString(strValue, strType);
        }

        /// <summary>
        /// Searches only direct children, so a member nested inside another member is never
        /// matched. The first exact, case-sensitive name match wins, and null comes back when none
        /// is found.
        /// </summary>
        protected XElement GetMemberNode(string name)
        {
            return Root.Elements(MemberElement)
                    .Where(n => n.Attribute(NameAttribute) != null && string.Equals(n.Attribute(NameAttribute).Value, name, StringComparison.Ordinal))
                    .FirstOrDefault();
        }

        /// <summary>
        /// Picks the type string written for a member that has none yet. Anything not listed,
        /// strings and enums included, falls back to S.String unless an override catches it first.
        /// </summary>
        protected virtual string GetTypeAttributeValueFromObject(object value)
        {
            if (value is int)
            {
                return IntType;
            }

            if (value is long)
            {
                return LongType;
            }

            if (value is ulong)
            {
                return UnsignedlongType;
            }

            if (value is bool)
            {
                return BoolType;
            }

            if (value is DateTime)
            {
                return DateTimeType;
            }

            return StringType;
        }

        /// <summary>
        /// Silently skips a null Root or a missing member, since only existing members are updated.
        /// The type attribute is written only when absent, so a value set as a string keeps the
        /// member's existing enum or number type.
        /// </summary>
        protected void SetMemberAttributeValue(string name, object value)
        {
            if (Root != null)
            {
                var memberNode = GetMemberNode(name);
                if (memberNode == null)
                {
                    return;
                }

                memberNode.SetAttributeValue(ValueAttribute, ConvertAttributeValueToString(value));

                if (memberNode.Attribute(TypeAttribute) == null)
                {
                    memberNode.SetAttributeValue(TypeAttribute, GetTypeAttributeValueFromObject(value));
                }
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// ParseExact tries these in order and accepts the first that fits. Text produced with
        /// DateTimeToStringFormat, which has three fraction digits, matches the first format, so
        /// written dates read back.
        /// </summary>
        private static readonly string[] DateTimeFromStringFormats = new string[] { "yyyy-M-d H:m:s.FFF 'Utc'", "yyyy-M-d H:m:s 'Utc'", "y-M-d H:m:s.F 'Utc'" };
        private const string BoolType = "S.Boolean";
        private const string DateTimeToStringFormat = "yyyy-M-d H:m:s.fff 'Utc'";
        private const string DateTimeType = "S.DateTime";
        private const string IntType = "S.Int32";
        private const string LongType = "S.Int64";
        private const string MemberElement = "member";
        private const string NameAttribute = "name";
        private const string NameMember = "name";
        private const string StringType = "S.String";
        private const string TypeAttribute = "type";
        private const string UnsignedlongType = "S.UInt64";
        private const string ValueAttribute = "value";
        private const string Year1001DateString = "1001-1-1 0:0:0.0 Utc";
        private const string Year1DateStringPrefix = "1-1-1";
        private const string Year1MsDateString = "1-1-1 0:0:0.0 Utc";

        protected const string KeyMember = "_key_";

        #endregion
    }
}
