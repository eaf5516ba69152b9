/*
 * Declares a presence activity: a token, custom localized tokens, and an availability range that
 * is settable only through SetAvailabilityRange.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public interface IWrappedPresenceActivity
    {
        string ActivityToken { get; set; }
        ICollection<WrappedLocalizedString> CustomTokens { get; }
        int MaximumAvailability { get; }
        int MinimumAvailability { get; }

        void SetAvailabilityRange(int minAvailability, int maxAvailability);
    }
}
