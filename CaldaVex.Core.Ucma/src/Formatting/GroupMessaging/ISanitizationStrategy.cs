namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
	/// <summary>
	/// Interface for a strategy that can sanitize a string
	/// of unwanted elements, such as ending line breaks in
	/// group chat messages.
	/// </summary>
	internal interface ISanitizationStrategy
	{
		/// <summary>
		/// Santizes the specified string of unwanted elements.
		/// </summary>
		/// <param name="input">
		/// The string to sanitize.
		/// </param>
		string Sanitize(string input);
	}
}
