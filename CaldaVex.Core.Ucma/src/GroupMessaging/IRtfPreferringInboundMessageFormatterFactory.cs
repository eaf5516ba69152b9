namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Create a new <see cref="IRtfPreferringInboundMessageFormatter"/> instance.
	/// </summary>
	public interface IRtfPreferringInboundMessageFormatterFactory
	{
		/// <summary>
		/// Create a new <see cref="IRtfPreferringInboundMessageFormatter"/>.
		/// </summary>
		/// <param name="chatId">The chat identifier.</param>
		/// <returns>A new instance of <c>IRtfPreferringInboundMessageFormatter</c></returns>
		IRtfPreferringInboundMessageFormatter CreateRtfPreferringInboundMessageFormatter(string chatId);
	}
}
