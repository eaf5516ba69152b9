using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
	/// <summary>
	/// Provides a basis for <see cref="LegacyFcfFormattedMessage"/> and <see cref="LegacyFcfFormattedStory"/>.
	/// </summary>
	public abstract class BaseLegacyFcfFormattedMessage
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="isAlert">Whether this message was defined as an alert.</param>
		protected BaseLegacyFcfFormattedMessage(bool isAlert)
		{
			// The flag is fixed at construction and read by the formatter, which passes it
			// unchanged into the resulting message or story content.
			IsAlert = isAlert;
		}

		/// <summary>
		/// Whether this message was defined as an alert.
		/// </summary>
		public bool IsAlert { get; }
	}
}
