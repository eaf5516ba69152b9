namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	/// <summary>
	/// This implementation of <see cref="IBasePathNormalizer"/> does the normalization by just
	/// trimming all '/' and '\' characters from the front and back of the string.
	/// </summary>
	public sealed class BasePathNormalizer : IBasePathNormalizer
	{
		/// <inheritdoc />
		public string Normalize(string path)
		{
			// Null becomes an empty string; for example "/api/v1\\" becomes "api/v1". Inner
			// separators are kept.
			return path?.Trim('\\', '/') ?? string.Empty;
		}
	}
}
