namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V27
{
	/// <summary>
	/// Provides a repository DTO for chat-specific notification preferences.
	/// </summary>
	/// <remarks>
	/// This class appears in remote preferences.
	/// </remarks>
	public sealed class V27GenericChatSpecificNotificationPreference
	{
		/// <summary>
		/// Initializes a new <see cref="V27GenericChatSpecificNotificationPreference" /> with the specified parameters.
		/// </summary>
		/// <param name="id">The conversation id.</param>
		/// <param name="customNotificationMode">The custom notification mode.</param>
		public V27GenericChatSpecificNotificationPreference(
			string id,
			V27GenericCustomNotificationMode customNotificationMode)
		{
			// The constructor's shape and property names are part of the stored format, and values
			// are kept without validation, so a null id is accepted.
			this.Id = id;
			this.CustomNotificationMode = customNotificationMode;
		}

		/// <summary>
		/// Gets the id of the conversation.
		/// </summary>
		public string Id { get; }

		/// <summary>
		/// Gets the custom notification mode for the conversation.
		/// </summary>
		public V27GenericCustomNotificationMode CustomNotificationMode { get; }
	}
}
