/*
 * Data contract with the V187 members plus PlaySoundNotificationsWhenSendingMessage: twelve
 * members, five of V191-prefixed types and seven booleans.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V191 {
  
  using System.Runtime.Serialization;
  
  [DataContract(Namespace = "http://schemas.vendor.example/web/v19/1/repository")]
  public sealed class V191WebClientPreferencesPackageDso {
    
    [DataMember]
    public V191MessageLayoutTypeDso MessageLayoutType { get; set; }    
    [DataMember]
    public V191MarkingAsReadModeTypeDso MarkingAsReadModeType { get; set; }    
    [DataMember]
    public V191ConversationsOrderingModeDso ConversationsOrderingMode { get; set; }    
    [DataMember]
    public bool TitlebarNotificationsEnabled { get; set; }    
    [DataMember]
    public bool HideOfflineContacts { get; set; }    
    [DataMember]
    public bool ShowDayBreakHeaders { get; set; }    
    [DataMember]
    public V191MessageDisplayModeDso MessageDisplayMode { get; set; }    
    [DataMember]
    public bool ShowUnreadConversationsAtTopOfDock { get; set; }    
    [DataMember]
    public bool ShowDockProfilePictures { get; set; }    
    [DataMember]
    public V191ContactsOrderingModeDso ContactsOrderingMode { get; set; }    
    [DataMember]
    public bool PlaySoundNotificationsWhenFocused { get; set; }
    
    /// <summary>
    /// In the default alphabetical order, the serializer writes ContactsOrderingMode first and
    /// TitlebarNotificationsEnabled last, with this member right after
    /// PlaySoundNotificationsWhenFocused.
    /// </summary>
    [DataMember]
    public bool PlaySoundNotificationsWhenSendingMessage { get; set; }
  }
}
