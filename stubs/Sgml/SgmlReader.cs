// Stand-in for SgmlReader (the Sgml.SgmlReader class of the SgmlReader library), which no package
// registry here serves. It keeps only the members that HtmlDocumentLoader uses (DocType, InputStream,
// CaseFolding, WhitespaceHandling and the XmlReader it is), hands the parsing of ill-formed HTML to
// HtmlAgilityPack and reads the result back as well-formed XML (XHTML), as the real reader does.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using HtmlAgilityPack;

namespace Sgml
{
    /// <summary>
    /// How element and attribute names are folded when read.
    /// </summary>
    public enum CaseFolding
    {
        None,
        ToUpper,
        ToLower
    }

    /// <summary>
    /// An XmlReader over an HTML (SGML) document: the document is parsed leniently and read as XML.
    /// A document without a single root element is read inside an html element.
    /// </summary>
    public class SgmlReader : XmlReader
    {
        private XmlReader inner;

        public SgmlReader()
        {
            WhitespaceHandling = WhitespaceHandling.All;
        }

        /// <summary>
        /// The document type; only "HTML" is supported.
        /// </summary>
        public string DocType { get; set; }

        /// <summary>
        /// The text of the document to read.
        /// </summary>
        public TextReader InputStream { get; set; }

        public CaseFolding CaseFolding { get; set; }

        /// <summary>
        /// None drops whitespace-only text; All and Significant keep it.
        /// </summary>
        public WhitespaceHandling WhitespaceHandling { get; set; }

        private XmlReader Inner => inner ?? (inner = CreateInnerReader());

        private XmlReader CreateInnerReader()
        {
            if (DocType != null && !string.Equals(DocType, "HTML", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("Only the HTML document type is supported.");
            }
            if (InputStream == null)
            {
                throw new InvalidOperationException("No input stream has been set.");
            }

            var html = new HtmlDocument { OptionOutputOriginalCase = CaseFolding == CaseFolding.None };
            html.LoadHtml(InputStream.ReadToEnd());

            var nodes = html.DocumentNode.ChildNodes.Select(ConvertNode).Where(n => n != null).ToList();
            var elements = nodes.OfType<XElement>().ToList();
            bool hasSingleRoot = elements.Count == 1 && nodes.OfType<XText>().All(t => string.IsNullOrWhiteSpace(t.Value));
            XElement root = hasSingleRoot ? elements[0] : new XElement(FoldName("html"), nodes);
            var document = new XDocument(hasSingleRoot ? nodes.Where(n => !(n is XText)) : new XNode[] { root });

            var settings = new XmlReaderSettings
            {
                IgnoreWhitespace = WhitespaceHandling == WhitespaceHandling.None,
                CloseInput = true
            };
            return Create(new StringReader(document.ToString(SaveOptions.DisableFormatting)), settings);
        }

        private XNode ConvertNode(HtmlNode node)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Element:
                    var element = new XElement(FoldName(node.OriginalName));
                    foreach (HtmlAttribute attribute in node.Attributes)
                    {
                        XName name = FoldName(attribute.OriginalName);
                        if (element.Attribute(name) == null)
                        {
                            element.SetAttributeValue(name, CleanText(HtmlEntity.DeEntitize(attribute.Value ?? string.Empty)));
                        }
                    }
                    element.Add(node.ChildNodes.Select(ConvertNode).Where(n => n != null));
                    return element;
                case HtmlNodeType.Text:
                    string text = CleanText(HtmlEntity.DeEntitize(((HtmlTextNode)node).Text));
                    return text.Length == 0 ? null : new XText(text);
                case HtmlNodeType.Comment:
                    string comment = ((HtmlCommentNode)node).Comment;
                    if (comment.StartsWith("<!", StringComparison.Ordinal))
                    {
                        // A doctype or a comment; only real comments are kept.
                        if (!comment.StartsWith("<!--", StringComparison.Ordinal))
                        {
                            return null;
                        }
                        comment = comment.Substring(4, Math.Max(0, comment.Length - 7));
                    }
                    return new XComment(CleanText(comment).Replace("--", "- -").TrimEnd('-'));
                default:
                    return null;
            }
        }

        private XName FoldName(string name)
        {
            switch (CaseFolding)
            {
                case CaseFolding.ToLower:
                    name = name.ToLowerInvariant();
                    break;
                case CaseFolding.ToUpper:
                    name = name.ToUpperInvariant();
                    break;
            }
            // Names such as "o:p" are not XML names without a namespace; they are encoded.
            return XName.Get(XmlConvert.EncodeLocalName(name), string.Empty);
        }

        private static string CleanText(string text)
        {
            var builder = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (XmlConvert.IsXmlChar(c) || char.IsSurrogate(c))
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner?.Dispose();
                InputStream?.Dispose();
            }
            base.Dispose(disposing);
        }

        public override int AttributeCount => Inner.AttributeCount;
        public override string BaseURI => Inner.BaseURI;
        public override int Depth => Inner.Depth;
        public override bool EOF => Inner.EOF;
        public override bool IsEmptyElement => Inner.IsEmptyElement;
        public override string LocalName => Inner.LocalName;
        public override string NamespaceURI => Inner.NamespaceURI;
        public override XmlNameTable NameTable => Inner.NameTable;
        public override XmlNodeType NodeType => Inner.NodeType;
        public override string Prefix => Inner.Prefix;
        public override ReadState ReadState => inner == null ? ReadState.Initial : inner.ReadState;
        public override string Value => Inner.Value;
        public override string GetAttribute(int i) => Inner.GetAttribute(i);
        public override string GetAttribute(string name) => Inner.GetAttribute(name);
        public override string GetAttribute(string name, string namespaceURI) => Inner.GetAttribute(name, namespaceURI);
        public override string LookupNamespace(string prefix) => Inner.LookupNamespace(prefix);
        public override bool MoveToAttribute(string name) => Inner.MoveToAttribute(name);
        public override bool MoveToAttribute(string name, string ns) => Inner.MoveToAttribute(name, ns);
        public override bool MoveToElement() => Inner.MoveToElement();
        public override bool MoveToFirstAttribute() => Inner.MoveToFirstAttribute();
        public override bool MoveToNextAttribute() => Inner.MoveToNextAttribute();
        public override bool Read() => Inner.Read();
        public override bool ReadAttributeValue() => Inner.ReadAttributeValue();
        public override void ResolveEntity() => Inner.ResolveEntity();
    }
}
