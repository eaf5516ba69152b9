using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V2
{
	/// <summary>
	/// Provides a repository DTO for a single conversation's preferences.
	/// </summary>
	internal sealed class V2ChatPreference
	{
		/// <summary>
		/// Gets or sets the conversation ID.
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// Gets or sets the conversation name.
		/// </summary>
		[Obsolete("This property exists solely for the alpha release preferences, where this class was used incorrectly as a repository DTO.")]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the conversation preferences.
		/// </summary>
		public IDictionary<string, string> Preferences { get; set; }

		/// <summary>
		/// Gets or sets the last time we read the conversation to the current moment.
		/// </summary>
		public long LastReadTime { get; set; }

		/// <summary>
		/// Gets or sets the id of the last message read.
		/// </summary>
		public string LastReadId { get; set; }
	}
}
