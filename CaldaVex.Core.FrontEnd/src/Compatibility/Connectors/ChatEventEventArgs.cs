using System;

using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
	/// <summary>
	///		Event arguments holding ChatEvents.
	/// </summary>
	/// <typeparam name="TChatEvent">The type of the chat event.</typeparam>
	public class ChatEventEventArgs<TChatEvent> : EventArgs
		where TChatEvent : ChatEvent
	{
		/// <summary>
		///		Initializes a new instance of the ChatEventEventArgs class.
		/// </summary>
		/// <param name="chatEvent">The chat event.</param>
		public ChatEventEventArgs( TChatEvent chatEvent )
		{
			// The event is stored as given; a null is not rejected here.
			this.ChatEvent = chatEvent;
		}

		/// <summary>
		///		A ChatEvent typed instance.
		/// </summary>
		/// <value>The chat event.</value>
		public TChatEvent ChatEvent { get; }
	}
}
