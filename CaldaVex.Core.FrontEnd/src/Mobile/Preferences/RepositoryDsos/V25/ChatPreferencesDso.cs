/*
 * Serialized V25 shape of one chat's preferences. Unlike the V2 shape, it keeps favorite status as
 * a bool rather than a string map, and it names its fields Id and Name.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V25
{
    [DataContract(Namespace = "http://schemas.example/mobile/v2/5/repository")]
    public sealed class ChatPreferencesDso
    {
        [DataMember]
        public string Id { get; set; } = default!;

        [DataMember]
        public string? Name { get; set; }

        [DataMember]
        public bool IsFavorite { get; set; }

        [DataMember]
        public long LastReadTime { get; set; }

        [DataMember]
        public string? LastReadId { get; set; }
    }
}
