namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
	/// <summary>
	/// Interface for an object that normalizes new
	/// lines separators from client markup languages
	/// to the native new line representation in the
	/// host environment.
	/// </summary>
	internal interface INewLineNormalizer
	{
		/// <summary>
		/// Normalizes new lines in the specified
		/// input string.
		/// </summary>
		/// <param name="text">
		/// The text in which to normalize new lines.
		/// </param>
		string NormalizeNewLines(string text);
	}
}
