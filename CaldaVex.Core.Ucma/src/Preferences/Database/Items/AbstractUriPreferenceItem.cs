/*
 * Wraps one item element whose first member child carries a URI string in its value attribute. New
 * items parse default XML and may set the URI at once, while loaded items wrap an existing element
 * directly. GetXml renumbers that same element for the owning list.
 */
using System;
using System.Xml.Linq;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal abstract class AbstractUriPreferenceItem
    {
        #region Internal Constructors

        internal AbstractUriPreferenceItem(string defaultXml)
        {
            root = XElement.Parse(defaultXml);
        }

        internal AbstractUriPreferenceItem(Uri uri, string defaultXml) : this(defaultXml)
        {
            Uri = uri;
        }

        internal AbstractUriPreferenceItem(string uri, string defaultXml) : this(defaultXml)
        {
            // The text is stored as given, without parsing or validation.
            SetUriValue(uri);
        }

        internal AbstractUriPreferenceItem(XElement root)
        {
            this.root = root;
        }

        #endregion Internal Constructors

        #region Public Properties

        /// <summary>
        /// The getter builds a new Uri from the stored text on each read and throws for relative or
        /// malformed text, so check HasWellFormedUri first when the text may not be absolute. The
        /// setter stores AbsoluteUri, so a null value throws.
        /// </summary>
        public Uri Uri
        {
            get
            {
                return new Uri(root.Element(MemberElement).Attribute(ValueAttribute).Value);
            }
            set
            {
                SetUriValue(value.AbsoluteUri);
            }
        }

        public bool HasWellFormedUri
        {
            get
            {
                return Uri.IsWellFormedUriString(root.Element(MemberElement).Attribute(ValueAttribute).Value, UriKind.Absolute);
            }
        }

        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// Sets the element's name attribute to its list position and returns the wrapped element
        /// itself.
        /// </summary>
        internal XElement GetXml(int index)
        {
            root.SetAttributeValue(NameAttribute, index);

            return root;
        }

        #endregion Internal Methods

        #region Private Methods

        private void SetUriValue(string uri)
        {
            root.Element(MemberElement).SetAttributeValue(ValueAttribute, uri);
        }

        #endregion Private Methods

        #region Private Fields

        private const string MemberElement = "member";
        private const string NameAttribute = "name";
        private const string ValueAttribute = "value";

        private readonly XElement root;

        #endregion Private Fields
    }
}
