/*
 * Data contract with the V186 members plus PlaySoundNotificationsWhenFocused. No member is marked
 * IsRequired, so a stored document that lacks this element still deserializes, with the flag left
 * false.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V187 {
  
  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v18/7/repository")]
  public sealed class V187WebClientPreferencesPackageDso {
    
    [DataMember]
    public V187MessageLayoutTypeDso MessageLayoutType { get; set; }    
    
    [DataMember]
    public V187MarkingAsReadModeTypeDso MarkingAsReadModeType { get; set; }    
    
    [DataMember]
    public V187ConversationsOrderingModeDso ConversationsOrderingMode { get; set; }    
    
    [DataMember]
    public bool TitlebarNotificationsEnabled { get; set; }    
    
    [DataMember]
    public bool HideOfflineContacts { get; set; }    
    
    [DataMember]
    public bool ShowDayBreakHeaders { get; set; }    
    
    [DataMember]
    public V187MessageDisplayModeDso MessageDisplayMode { get; set; }    
    
    [DataMember]
    public bool ShowUnreadConversationsAtTopOfDock { get; set; }    
    
    [DataMember]
    public bool ShowDockProfilePictures { get; set; }    
    
    /// <summary>
    /// Each typed member uses the V187-prefixed type of the same name, so changing one package's
    /// member types does not affect another's.
    /// </summary>
    [DataMember]
    public V187ContactsOrderingModeDso ContactsOrderingMode { get; set; }    
    
    [DataMember]
    public bool PlaySoundNotificationsWhenFocused { get; set; }
  }
}
