/*
 * Data contract of seventeen members, seven of V193-prefixed types and ten booleans. Where the
 * V192 package has MarkingAsReadModeType, this one has MarkingAsReadMode. The boolean
 * ShowUnreadConversationsAtTopOfDock is replaced by the typed UnreadConversationsGroupingMode, and
 * flags named Show or Enabled there are named Hide or Disable here.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V193 {

  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v19/3/repository")]
  public sealed class V193WebClientPreferencesPackageDso {
    
    [DataMember]
    public V193MessageLayoutTypeDso MessageLayoutType { get; set; }    
    
    [DataMember]
    public V193MarkingAsReadModeDso MarkingAsReadMode { get; set; }    
    
    [DataMember]
    public V193ConversationsOrderingModeDso ConversationsOrderingMode { get; set; }    
    
    /// <summary>
    /// Under the Disable and Hide names, false means the opposite of what false means under V192's
    /// Enabled and Show names, and an absent element also comes back false.
    /// </summary>
    [DataMember]
    public bool DisableTitlebarNotifications { get; set; }    
    
    [DataMember]
    public bool HideOfflineContacts { get; set; }    
    
    [DataMember]
    public bool HideDayBreakHeaders { get; set; }    
    
    [DataMember]
    public V193MessageDisplayModeDso MessageDisplayMode { get; set; }    
    
    [DataMember]
    public V193UnreadConversationsGroupingModeDso UnreadConversationsGroupingMode { get; set; }    
    
    [DataMember]
    public bool HideDockProfilePictures { get; set; }    
    
    [DataMember]
    public V193ContactsOrderingModeDso ContactsOrderingMode { get; set; }    
    
    [DataMember]
    public bool PlaySoundNotificationsWhenFocused { get; set; }    
    
    [DataMember]
    public bool PlaySoundNotificationsWhenSendingMessage { get; set; }    
    
    [DataMember]
    public bool HideMessageSeparators { get; set; }

    [DataMember]
    public bool HideUserColors { get; set; }
    
    [DataMember]
    public bool EnableUnreadMessageReminder { get; set; }
    
    [DataMember]
    public V193AlertMessageDisplayModeDso AlertMessageDisplayMode { get; set; }
    
    [DataMember]
    public bool HideEmojisFromEmoticons { get; set; }
  }
}
