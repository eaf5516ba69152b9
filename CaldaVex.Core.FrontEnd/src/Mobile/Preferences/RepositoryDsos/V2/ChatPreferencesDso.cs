/*
 * Serialized V2 shape of one chat's preferences: its id, an optional name, a string-to-string
 * settings map, and the last-read time and message id. The contract name ends in Dto, so the
 * serialized name differs from the class name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V2
{
    [DataContract(Namespace = "http://schemas.example/mobile/v2/repository", Name = "ChatPreferencesDto")]
    public sealed class ChatPreferencesDso
    {
        [DataMember]
        public string ChatId { get; set; } = default!;

        [DataMember]
        public string? ChatName { get; set; }

        [DataMember]
        public IDictionary<string, string> Preferences { get; set; } = default!;

        [DataMember]
        public long LastReadTime { get; set; }

        [DataMember]
        public string? LastReadId { get; set; }
    }
}
