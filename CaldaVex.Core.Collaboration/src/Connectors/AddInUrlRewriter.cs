namespace CaldaVex.Core.Collaboration.Connectors
{
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Provides an implementation of an <see cref="IAddInUrlRewriter"/> that uses rewrite rules defined by
    /// <see cref="IAddInUrlRewriteRule"/> instances to rewrite add-in URLs matching the supplied rules.
    /// </summary>
    public sealed class AddInUrlRewriter : IAddInUrlRewriter
    {
        /// <summary>
        /// The rules are held as given, not copied, and are enumerated again on every rewrite, so
        /// their order decides precedence.
        /// </summary>
        private readonly IEnumerable<IAddInUrlRewriteRule> rewriteRules;

        /// <summary>
        /// Creates a new instance of the <see cref="AddInUrlRewriter"/>.
        /// </summary>
        /// <param name="rewriteRules">The rewrite rules to match when processing add-in URLs.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when <see cref="rewriteRules"/> is <c>null</c>.</exception>
        public AddInUrlRewriter(IEnumerable<IAddInUrlRewriteRule> rewriteRules)
        {
            AssertionHelper.NotNull(rewriteRules, nameof(rewriteRules));
            this.rewriteRules = rewriteRules;
        }

        /// <summary>
        /// The first rule that matches wins and later rules are not tried. If no rule matches, the
        /// URL is returned unchanged.
        /// </summary>
        public string RewriteUrl(string url)
        {
            AssertionHelper.NotNull(url, nameof(url));

            foreach (var rule in this.rewriteRules)
            {
                // The out argument overwrites url even when the rule fails; this is only correct
                // because a failing rule hands back the input unchanged.
                if (rule.TryRewriteUrl(url, out url))
                {
                    break;
                }
            }

            return url;
        }

        public override string ToString()
        {
            return string.Format(
                "[Add-in URL Rewriter: Rewrite Rules='{0}']",
                string.Join(", ", this.rewriteRules));
        }
    }
}
