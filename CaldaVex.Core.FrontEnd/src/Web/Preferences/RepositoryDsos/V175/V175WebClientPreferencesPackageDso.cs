/*
 * Data contract with the V173 members plus ConversationsOrderingMode. Its members belong to this
 * class's own contract namespace, so elements written under the V173 contract do not bind to it.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V175 {

  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v17/5/repository")]
  public sealed class V175WebClientPreferencesPackageDso {
    
    [DataMember]
    public V175MessageLayoutTypeDso MessageLayoutType { get; set; }    
    
    [DataMember]
    public V175MarkingAsReadModeTypeDso MarkingAsReadModeType { get; set; }    
    
    [DataMember]
    public V175ConversationsOrderingModeDso ConversationsOrderingMode { get; set; }    
    
    [DataMember]
    public bool TitlebarNotificationsEnabled { get; set; }    
    
    [DataMember]
    public bool HideOfflineContacts { get; set; }
  }
}
