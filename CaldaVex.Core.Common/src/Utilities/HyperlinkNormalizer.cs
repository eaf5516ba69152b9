using System.Text.RegularExpressions;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Normalizes hyperlinks: surrounding white space is removed, and a link without a scheme (such
    /// as <c>www.example.com</c>) gets the <c>http://</c> scheme. Links with a scheme are left as they are.
    /// </summary>
    public sealed class HyperlinkNormalizer : IHyperlinkNormalizer
    {
        private const string DefaultSchemePrefix = "http://";

        /// <summary>
        /// Matches a link that starts with a scheme: either a hierarchical one (<c>scheme://</c>) or a
        /// scheme whose links have no authority part.
        /// </summary>
        private static readonly Regex SchemeRegex = new Regex(@"^([a-z][a-z0-9+.\-]*://|(mailto|sip|sips|tel|callto|im|news|urn|file|data):)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled);

        /// <inheritdoc/>
        public string Normalize(string hyperlink)
        {
            AssertionHelper.NotNull(hyperlink, nameof(hyperlink));

            string trimmedHyperlink = hyperlink.Trim();
            if (trimmedHyperlink.Length == 0 || SchemeRegex.IsMatch(trimmedHyperlink))
            {
                return trimmedHyperlink;
            }

            return DefaultSchemePrefix + trimmedHyperlink;
        }

        public override string ToString()
        {
            return "[Hyperlink Normalizer]";
        }
    }
}
