namespace CaldaVex.Core.Collaboration.Connectors
{
    using System;
    using System.Text.RegularExpressions;

    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Provides an implementation of an <see cref="IAddInUrlRewriteRule"/> that does string format replacements on
    /// matched capture groups using indexes provided in the replacement template.
    /// </summary>
    public sealed class AddInUrlRewriteRule : IAddInUrlRewriteRule
    {
        /// <summary>
        /// Placeholders in the template take the form "$" followed by a capture group index, for
        /// example "$1".
        /// </summary>
        private const string DollarSign = "$";
        private readonly Regex urlMatchRegex;
        private readonly string urlReplacementTemplate;

        /// <summary>
        /// Creates a new instance of the <see cref="AddInUrlRewriteRule"/>.
        /// </summary>
        /// <param name="urlMatchRegex">A <see cref="Regex"/> to use to match add-in URLs.</param>
        /// <param name="urlReplacementTemplate">A URL template to populate with <code>$n</code> arguments representing
        /// matched capture groups, where <code>n</code> is the index of the capture group.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when any parameter is <c>null</c>.</exception>
        public AddInUrlRewriteRule(string urlMatchRegex, string urlReplacementTemplate)
        {
            AssertionHelper.NotNull(urlMatchRegex, nameof(urlMatchRegex));
            AssertionHelper.NotNull(urlReplacementTemplate, nameof(urlReplacementTemplate));

            // Matching ignores case. The pattern is compiled once per rule, so an invalid pattern
            // throws here at construction instead of on first use.
            this.urlMatchRegex = new Regex(urlMatchRegex, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            this.urlReplacementTemplate = urlReplacementTemplate;
        }

        public bool TryRewriteUrl(string url, out string rewrittenUrl)
        {
            AssertionHelper.NotNull(url, nameof(url));

            rewrittenUrl = url;

            // Match is not anchored, so a pattern can match a substring; only captured groups
            // carry into the result, and any text outside them is dropped unless the template
            // restates it.
            var match = this.urlMatchRegex.Match(url);

            if (!match.Success)
            {
                return false;
            }

            //// NOTE: Since .NET Regex always has a capture group for the full match, we will always have AT LEAST one
            //// match group so we can skip match group zero for the replacements.
            rewrittenUrl = this.urlReplacementTemplate;

            // Groups are replaced in ascending order with plain string replace. With ten or more
            // groups, "$1" also matches the start of "$10", so "$10" would receive group 1's value
            // followed by "0".
            for (var i = 1; i < match.Groups.Count; ++i)
            {
                // A group that did not participate in the match has an empty value, so its
                // placeholder is replaced with an empty string.
                rewrittenUrl = ReplaceTemplateArgument(rewrittenUrl, i, match.Groups[i].Value);
            }

            return true;
        }

        public override string ToString()
        {
            return string.Format(
                "[Add-in Rewrite Rule: UrlMatchRegex='{0}', UrlReplacementTemplate='{1}']",
                this.urlMatchRegex,
                this.urlReplacementTemplate);
        }

        private static string ReplaceTemplateArgument(string template, int argumentNumber, string replacement)
        {
            AssertionHelper.NotNull(template, nameof(template));
            AssertionHelper.NotNull(replacement, nameof(replacement));

            // Any text substituted in earlier that happens to contain "$n" will itself be replaced
            // when group n is processed.
            return template.Replace(CreateStringFormatArgumentPlaceholder(argumentNumber), replacement);
        }

        private static string CreateStringFormatArgumentPlaceholder(int argumentNumber)
        {
            return DollarSign + argumentNumber;
        }
    }
}
