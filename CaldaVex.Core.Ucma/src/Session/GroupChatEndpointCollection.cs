namespace CaldaVex.Core.Ucma.Session
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Wrappers.Collaboration.PersistentChat;
    using Common.Runtime;

    /// <summary>
    /// Immutable collection of group chat (look up server) endpoints.
    /// </summary>
    internal sealed class GroupChatEndpointCollection<TGroupChatEndpoint> : IGroupChatEndpointCollection<TGroupChatEndpoint>
        where TGroupChatEndpoint : class, IWrappedGroupChatEndpoint
    {
        private readonly IReadOnlyDictionary<string, TGroupChatEndpoint> endpointAddressToEndpoint;

        public GroupChatEndpointCollection(IDictionary<Uri, TGroupChatEndpoint> endpointAddressToEndpoint)
        {
            AssertionHelper.NotNull(endpointAddressToEndpoint, nameof(endpointAddressToEndpoint));

            // Keys are stored as URI strings and compared ignoring case, so addresses that differ
            // only in letter case refer to the same endpoint. Two such keys in the input make
            // ToDictionary throw ArgumentException.
            this.endpointAddressToEndpoint = new ReadOnlyDictionary<string, TGroupChatEndpoint>(endpointAddressToEndpoint.ToDictionary(kvp => kvp.Key.ToString(), kvp => kvp.Value, StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns <code>true</code> if all endpoints are established, otherwise returns <code>false</code>.
        /// </summary>
        /// <value><code>true</code> if all endpoints are established; otherwise, <code>false</code>.</value>
        public bool IsEstablished
        {
            // An empty collection counts as established, because All returns true when there are
            // no items.
            get { return endpointAddressToEndpoint.Values.All(e => e.State == WrappedGroupChatEndpointState.Established); }
        }

        /// <summary>
        /// Returns group chat endpoint with the specified address or throws if it cannot be found.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown if endpoint with the specified address cannot be found within the collection.</exception>
        public TGroupChatEndpoint GetEndpoint(Uri address)
        {
            AssertionHelper.NotNull(address, nameof(address));

            TGroupChatEndpoint endpoint;
            // Lookup uses the same ToString form as the keys, so an address only matches when its
            // string form agrees apart from letter case.
            if (!endpointAddressToEndpoint.TryGetValue(address.ToString(), out endpoint))
            {
                throw new ArgumentException($"Cannot get group chat endpoint for address '{address}', as it is not contained in the collection.", nameof(address));
            }

            return endpoint;
        }

        /// <summary>
        /// Returns all group chat endpoints contained within the collection.
        /// </summary>
        public IEnumerable<TGroupChatEndpoint> GetEndpoints()
        {
            // The values come from the dictionary, so their order is not guaranteed.
            return endpointAddressToEndpoint.Values;
        }

        /// <summary>
        /// Returns string representation of the group chat endpoint collection in a human readable format.
        /// </summary>
        public override string ToString()
        {
            var endpointsAsString = string.Join(";", endpointAddressToEndpoint.Select(e => $"Address={e.Key}, State={e.Value.State}"));
            return $"[GroupChatEndpointCollection: Endpoints='{endpointsAsString}', {nameof(IsEstablished)}='{IsEstablished}']";
        }
    }
}
