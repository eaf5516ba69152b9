namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Rewrites URLs.
	/// </summary>
	public interface IAddInUrlRewriter
	{
		/// <summary>
		/// Rewrites the specified <paramref name="url"/> using URL Rewrite rules.
		/// </summary>
		/// <param name="url">The url to rewrite.</param>
		/// <returns>The rewritten URL or the original if no rules applied.</returns>
		string RewriteUrl(string url);
	}
}
