/*
 * Presents a list member's item children as a typed, editable list. The constructor turns each
 * item element into a T through the subclass's GetUriItem. UpdateXml writes the list back by
 * setting count and replacing all children with the items' own elements, numbered by position.
 * Edits to Uris reach the XML only when UpdateXml runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal abstract class AbstractUriItemListPreferenceMember<T> where T : AbstractUriPreferenceItem
    {
        #region Internal Constructors

        internal AbstractUriItemListPreferenceMember(XElement root)
        {
            Root = root;

            // The list must exist before LoadFromXml runs, because it clears and refills it.
            // GetUriItem is called here from the base constructor, before any subclass constructor
            // body has run, so overrides must not rely on subclass instance state.
            Uris = new List<T>();
            LoadFromXml(root);
        }

        #endregion Internal Constructors

        #region Public Properties

        public string Name
        {
            get
            {
                return Root.Attribute(NameAttribute).Value;
            }
        }

        public List<T> Uris
        {
            get;
        }

        #endregion Public Properties

        #region Protected Properties

        protected XElement Root { get; set; }

        #endregion Protected Properties

        #region Internal Methods

        internal void UpdateXml()
        {
            // For example, after removing the middle one of three items, count becomes 2 and the
            // remaining elements are renamed 0 and 1.
            Root.SetAttributeValue(CountAttribute, Uris.Count);

            Root.Elements().Remove();
            for (int i = 0; i < Uris.Count; i++)
            {
                Root.Add(Uris[i].GetXml(i));
            }
        }

        #endregion Internal Methods

        #region Protected Methods

        protected abstract T GetUriItem(XElement itemNode);

        protected void LoadFromXml(XElement root)
        {
            Root = root;
            Uris.Clear();
            Uris.AddRange(root.Elements(ItemElement).Select(itemNode =>
            {
                return GetUriItem(itemNode);
            }));
        }

        #endregion Protected Methods

        #region Private Fields

        private const string CountAttribute = "count";
        private const string ItemElement = "item";
        private const string NameAttribute = "name";

        #endregion Private Fields
    }
}
