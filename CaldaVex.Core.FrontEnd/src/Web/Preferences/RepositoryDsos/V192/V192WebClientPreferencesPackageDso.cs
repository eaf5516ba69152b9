/*
 * Data contract with the V191 members plus HideMessageSeparators and ShowUserColors: fourteen
 * members, five of V192-prefixed types and nine booleans. Any absent element leaves its member at
 * the default, so a missing boolean reads as false.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V192 {

  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v19/2/repository")]
  public sealed class V192WebClientPreferencesPackageDso {
    
    [DataMember]
    public V192MessageLayoutTypeDso MessageLayoutType { get; set; }    
    
    [DataMember]
    public V192MarkingAsReadModeTypeDso MarkingAsReadModeType { get; set; }    
    
    [DataMember]
    public V192ConversationsOrderingModeDso ConversationsOrderingMode { get; set; }    
    
    [DataMember]
    public bool TitlebarNotificationsEnabled { get; set; }    
    
    [DataMember]
    public bool HideOfflineContacts { get; set; }    
    
    [DataMember]
    public bool ShowDayBreakHeaders { get; set; }    
    
    [DataMember]
    public V192MessageDisplayModeDso MessageDisplayMode { get; set; }    
    
    [DataMember]
    public bool ShowUnreadConversationsAtTopOfDock { get; set; }    
    
    [DataMember]
    public bool ShowDockProfilePictures { get; set; }    
    
    [DataMember]
    public V192ContactsOrderingModeDso ContactsOrderingMode { get; set; }    
    
    [DataMember]
    public bool PlaySoundNotificationsWhenFocused { get; set; }    
    
    [DataMember]
    public bool PlaySoundNotificationsWhenSendingMessage { get; set; }    
    
    /// <summary>
    /// In alphabetical order, HideMessageSeparators is written just before HideOfflineContacts, and
    /// ShowUserColors just after ShowUnreadConversationsAtTopOfDock, because "Un" sorts before
    /// "Us". Both new elements therefore fall mid-document, not at the end.
    /// </summary>
    [DataMember]
    public bool HideMessageSeparators { get; set; }    
    
    [DataMember]
    public bool ShowUserColors { get; set; }
  }
}
