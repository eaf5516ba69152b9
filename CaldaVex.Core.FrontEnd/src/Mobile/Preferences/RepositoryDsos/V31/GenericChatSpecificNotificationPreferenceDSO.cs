/*
 * Serializes one chat's custom notification mode, keyed by chat id, in the generic notification
 * contract.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V31;

[DataContract(Namespace = "http://schemas.vendor.example/mobile/v3/1/repository")]
public sealed class GenericChatSpecificNotificationPreferenceDso
{
    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public GenericCustomNotificationModeDso CustomNotificationMode { get; set; }
}
