namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Normalizes hyperlinks as users write them into links that can be opened.
    /// </summary>
    public interface IHyperlinkNormalizer
    {
        /// <summary>
        /// Normalizes a hyperlink.
        /// </summary>
        /// <param name="hyperlink">The hyperlink.</param>
        /// <returns>The normalized hyperlink.</returns>
        string Normalize(string hyperlink);
    }
}
