/*
 * Data contract with the V167 members plus two booleans. When a stored document lacks a member,
 * the serializer leaves it at its default, so a missing bool reads as false.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V173 {

  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v17/3/repository")]
  public sealed class V173WebClientPreferencesPackageDso {
    
    [DataMember]
    public V173MessageLayoutTypeDso MessageLayoutType { get; set; }    
    
    [DataMember]
    public V173MarkingAsReadModeTypeDso MarkingAsReadModeType { get; set; }    
    
    [DataMember]
    public bool TitlebarNotificationsEnabled { get; set; }    
    
    [DataMember]
    public bool HideOfflineContacts { get; set; }
  }
}
