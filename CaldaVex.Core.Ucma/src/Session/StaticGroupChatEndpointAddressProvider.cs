using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;


namespace CaldaVex.Core.Ucma.Session
{
	/// <summary>
	/// Represents a static group chat endpoint look-up address bundle provider.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The returned look-up address bundle is static and will never vary.
	/// </para>
	/// </remarks>
	public sealed class StaticGroupChatEndpointAddressProvider : IGroupChatEndpointAddressProvider
	{
		/// <summary>
		/// The look-up address bundle to return.
		/// </summary>
		private readonly GroupChatEndpointAddressBundle addressBundle;


		/// <summary>
		/// Initializes a new instance of the <see cref="StaticGroupChatEndpointAddressProvider"/> class.
		/// </summary>
		/// <param name="lookUpAddressBundle">
		/// The look-up address bundle to return when requested.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="lookUpAddressBundle"/> is <c>null</c>.
		/// </exception>
		public StaticGroupChatEndpointAddressProvider(GroupChatEndpointAddressBundle lookUpAddressBundle)
		{
			AssertionHelper.NotNull(lookUpAddressBundle, "lookUpAddressBundle");

			// Kept as given; the provider never replaces it, so every request yields this one
			// bundle.
			addressBundle = lookUpAddressBundle;
		}


		/// <summary>
		/// Gets the group chat endpoint address bundle.
		/// </summary>
		/// <returns>
		/// A task that, when complete, yields an account's look-up address bundle.
		/// </returns>
		public Task<GroupChatEndpointAddressBundle> GetGroupChatEndpointAddressBundleAsync()
		{
			// The same bundle instance is handed to every caller, so the task is always already
			// complete and no look-up happens here.
			return Task.FromResult(addressBundle);
		}

		
		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="StaticGroupChatEndpointAddressProvider"/>.
		/// </summary>
		/// <returns>
		/// <see cref="String"/> that represents the current <see cref="StaticGroupChatEndpointAddressProvider"/>.
		/// </returns>
		public override String ToString()
		{
			// The bundle is formatted through its own ToString, so its text decides what this
			// shows.
			return String.Format("[{0}: Address Bundle='{1}']", "StaticGroupChatEndpointAddressProvider", addressBundle);
		}
	}
}
