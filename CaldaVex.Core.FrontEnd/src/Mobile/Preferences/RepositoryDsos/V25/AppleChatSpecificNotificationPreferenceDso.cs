/*
 * Serialized V25 Apple notification setting for one chat, pairing the chat id with its custom
 * notification mode. With no Name given, the contract name is the class name.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V25
{
    [DataContract(Namespace = "http://schemas.example/mobile/v2/5/repository")]
    public sealed class AppleChatSpecificNotificationPreferenceDso
    {
        [DataMember]
        public string Id { get; set; } = default!;

        [DataMember]
        public AppleCustomNotificationModeDso CustomNotificationMode { get; set; } = default!;
    }
}
