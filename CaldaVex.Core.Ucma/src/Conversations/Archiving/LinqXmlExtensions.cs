namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System.Xml.Linq;

    /// <summary>
    /// Provides <see cref="XContainer"/> extension methods.
    /// </summary>
    public static class LinqXmlExtensions
    {
        #region Methods

        /// <summary>
        /// Adds a <paramref name="attributeName"/>/<paramref name="attributeValue"/> pair to the supplied <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The XML element.</param>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <returns>The XML element.</returns>
        public static XContainer AddAttribute(this XContainer element, string attributeName, string attributeValue)
        {
            // Adding an attribute whose name the element already has throws
            // InvalidOperationException, so each name can be added only once per element.
            element.Add(new XAttribute(attributeName, attributeValue));
            return element;
        }

        /// <summary>
        /// Adds an element named <paramref name="elementName"/> to the supplied <paramref name="container"/>.
        /// </summary>
        /// <param name="container">The XML container.</param>
        /// <param name="elementName">The element name.</param>
        /// <returns>The inserted XML element.</returns>
        public static XElement AddElement(this XContainer container, string elementName)
        {
            // Create a new element with that name and append it to the provided container
            XElement element = new XElement(elementName);
            // The new element is returned instead of the container, so chained calls go down a
            // level. Use Parent to come back up.
            container.Add(element);

            return element;
        }

        /// <summary>
        /// Adds a comment to the supplied <paramref name="container"/>.
        /// </summary>
        /// <param name="container">The XML container.</param>
        /// <param name="comment">The comment.</param>
        /// <returns>The XML container.</returns>
        public static XContainer AddComment(this XContainer container, string comment)
        {
            // XComment rejects text containing "--" or ending in "-", so the embedded stylesheets
            // must avoid those sequences.
            container.Add(new XComment(comment));
            return container;
        }

        /// <summary>
        /// Adds a namespace to the supplied container.
        /// </summary>
        /// <param name="container">The XML container.</param>
        /// <param name="prefix">The namespace prefix.</param>
        /// <param name="namespaceUri">The namespace URI.</param>
        /// <returns>The XML container.</returns>
        public static XContainer AddNamespace(this XContainer container, string prefix, string namespaceUri)
        {
            // This declares the prefix on this element only. Elements written without a namespace
            // are not moved into it.
            container.Add(new XAttribute(XNamespace.Xmlns + prefix, namespaceUri));
            return container;
        }
        #endregion
    }
}
