namespace CaldaVex.Core.Ucma.Session
{
    using System;
    using System.Collections.Generic;
    using Common.Runtime;

    /// <summary>
    /// Bundle of group chat (look up server) endpoint addresses during the registration process.
    /// </summary>
    public sealed class GroupChatEndpointAddressBundle
    {
        public GroupChatEndpointAddressBundle(Uri preferredAddress, IEnumerable<Uri> addresses)
        {
            AssertionHelper.NotNull(preferredAddress, nameof(preferredAddress));
            AssertionHelper.NotNull(addresses, nameof(addresses));

            PreferredAddress = preferredAddress;
            // The sequence is stored as given and not copied, so ToString and readers enumerate it
            // again each time.
            Addresses = addresses;
        }

        public Uri PreferredAddress { get; }

        public IEnumerable<Uri> Addresses { get; }

        /// <summary>
        /// Returns string representation of the group chat endpoint address bundle in a human readable format.
        /// </summary>
        public override string ToString()
        {
            return $"[{nameof(GroupChatEndpointAddressBundle)}: {nameof(PreferredAddress)}='{PreferredAddress}', {nameof(Addresses)}='{string.Join(",", Addresses)}']";
        }
    }
}
