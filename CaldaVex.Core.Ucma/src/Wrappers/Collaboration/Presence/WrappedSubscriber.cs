/*
 * Immutable record of one subscriber: context data, display name, id, acknowledgement flag and
 * source network type. Values are stored as passed with no checks. The class is not sealed.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public class WrappedSubscriber
    {
        #region Constructors

        public WrappedSubscriber(string contextData, string displayName, string id, bool isAcknowledged, WrappedSourceNetwork networkType)
        {
            this.ContextData = contextData;
            this.DisplayName = displayName;
            this.Id = id;
            this.IsAcknowledged = isAcknowledged;
            this.NetworkType = networkType;
        }

        #endregion

        #region Properties

        public string ContextData { get; }

        public string DisplayName { get; }

        public string Id { get; }

        public bool IsAcknowledged { get; }

        public WrappedSourceNetwork NetworkType { get; }

        #endregion
    }
}
