/*
 * Serialized V27 generic notification setting for one chat: the chat id paired with its custom
 * notification mode.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V27
{
    [DataContract (Namespace = "http://schemas.example/mobile/v2/7/repository")]
    public sealed class GenericChatSpecificNotificationPreferenceDso
    {
        [DataMember]
        public string Id { get; set; } = default!;

        [DataMember]
        public GenericCustomNotificationModeDso CustomNotificationMode { get; set; } = default!;
    }
}
