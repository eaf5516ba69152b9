/*
 * Data contract with the V184 members plus ContactsOrderingMode: five members of V186-prefixed
 * types and five booleans. The serializer runs no constructor, and the booleans have no
 * initializers, so each absent boolean element comes back false.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V186 {

  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v18/6/repository")]
  public sealed class V186WebClientPreferencesPackageDso {
    
    [DataMember]
    public V186MessageLayoutTypeDso MessageLayoutType { get; set; }    
    
    [DataMember]
    public V186MarkingAsReadModeTypeDso MarkingAsReadModeType { get; set; }    
    
    [DataMember]
    public V186ConversationsOrderingModeDso ConversationsOrderingMode { get; set; }    
    
    [DataMember]
    public bool TitlebarNotificationsEnabled { get; set; }    
    
    [DataMember]
    public bool HideOfflineContacts { get; set; }    
    
    [DataMember]
    public bool ShowDayBreakHeaders { get; set; }    
    
    [DataMember]
    public V186MessageDisplayModeDso MessageDisplayMode { get; set; }    
    
    [DataMember]
    public bool ShowUnreadConversationsAtTopOfDock { get; set; }    
    
    [DataMember]
    public bool ShowDockProfilePictures { get; set; }    
    
    /// <summary>
    /// Like the other typed members, this one uses the V186-prefixed type, not a type from another
    /// package.
    /// </summary>
    [DataMember]
    public V186ContactsOrderingModeDso ContactsOrderingMode { get; set; }
  }
}
