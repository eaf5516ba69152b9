namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Contains a url rewrite rule.
	/// </summary>
	public interface IAddInUrlRewriteRule
	{
		/// <summary>
		/// Attempts to rewrite the specified <paramref name="url"/>.
		/// </summary>
		/// <param name="url">The url to rewrite.</param>
		/// <param name="rewrittenUrl">The rewritten url if the rule passed.</param>
		/// <returns><c>true</c> if the rule was applied successfully; otherwise <c>false</c>.</returns>
		bool TryRewriteUrl(string url, out string rewrittenUrl);
	}
}
