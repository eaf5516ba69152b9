/*
 * Exposes the selectable presence states. It also builds a string-keyed capability map from the
 * supported modalities, user and group prefixes, and the message and story maximum lengths, all
 * passed as strings.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    public interface ICapabilitiesProvider
    {
        IEnumerable<PresenceStateDescriptionPair> PresenceStates { get; }

        Dictionary<string, string> GetCapabilities(SupportedModalities supportedModalities, string userPrefix, string groupPrefix, string messageMaxLength, string storyMaxLength);
    }
}
