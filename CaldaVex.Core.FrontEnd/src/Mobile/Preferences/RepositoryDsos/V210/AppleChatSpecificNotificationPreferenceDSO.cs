/*
 * Serializes one chat's custom notification mode, keyed by chat id, as a data contract.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V210;

[DataContract(Namespace = "http://schemas.vendor.example/mobile/v2/10/repository")]
public sealed class AppleChatSpecificNotificationPreferenceDso
{
    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public AppleCustomNotificationModeDso CustomNotificationMode { get; set; }
}
