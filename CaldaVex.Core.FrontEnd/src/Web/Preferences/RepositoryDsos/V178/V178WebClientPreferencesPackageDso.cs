/*
 * Data contract with the V176 members plus MessageWhitespaceMode. No DataMember sets Name, so each
 * property name is its element name. Renaming a property stops stored data under the old name from
 * reading into it.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V178 {

  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v17/8/repository")]
  public sealed class V178WebClientPreferencesPackageDso {
    
    [DataMember]
    public V178MessageLayoutTypeDso MessageLayoutType { get; set; }    
    
    [DataMember]
    public V178MarkingAsReadModeTypeDso MarkingAsReadModeType { get; set; }    
    
    [DataMember]
    public V178ConversationsOrderingModeDso ConversationsOrderingMode { get; set; }    
    
    [DataMember]
    public bool TitlebarNotificationsEnabled { get; set; }    
    
    [DataMember]
    public bool HideOfflineContacts { get; set; }    
    
    [DataMember]
    public bool ShowDayBreakHeaders { get; set; }    
    
    [DataMember]
    public V178MessageWhitespaceModeDso MessageWhitespaceMode { get; set; }
  }
}
