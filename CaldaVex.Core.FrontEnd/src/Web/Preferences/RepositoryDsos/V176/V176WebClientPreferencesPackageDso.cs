/*
 * Data contract with the V175 members plus ShowDayBreakHeaders. No DataMember sets Order, so the
 * serializer writes members in alphabetical order, and the declaration order here does not decide
 * element order.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V176 {

  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v17/6/repository")]
  public sealed class V176WebClientPreferencesPackageDso {
    
    [DataMember]
    public V176MessageLayoutTypeDso MessageLayoutType { get; set; }    
    
    [DataMember]
    public V176MarkingAsReadModeTypeDso MarkingAsReadModeType { get; set; }    
    
    [DataMember]
    public V176ConversationsOrderingModeDso ConversationsOrderingMode { get; set; }    
    
    [DataMember]
    public bool TitlebarNotificationsEnabled { get; set; }    
    
    [DataMember]
    public bool HideOfflineContacts { get; set; }    
    
    [DataMember]
    public bool ShowDayBreakHeaders { get; set; }
  }
}
