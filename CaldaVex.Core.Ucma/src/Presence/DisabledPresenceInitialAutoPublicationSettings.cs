namespace CaldaVex.Core.Ucma.Presence
{
	/// <summary>
	/// The initial auto-publication settings used when presence publication is disabled.
	/// </summary>
	public sealed class DisabledPresenceInitialAutoPublicationSettings : IInitialPresenceAutoPublicationSettings
	{
		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			// This type carries no settings; its type alone marks publication as disabled.
			return "[Disabled Presence Auto-Publication Settings]";
		}
	}
}
