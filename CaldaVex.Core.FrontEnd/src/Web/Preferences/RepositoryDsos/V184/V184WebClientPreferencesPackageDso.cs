/*
 * Data contract with the V178 members except MessageWhitespaceMode, plus MessageDisplayMode,
 * ShowUnreadConversationsAtTopOfDock and ShowDockProfilePictures.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V184 {

  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v18/4/repository")]
  public sealed class V184WebClientPreferencesPackageDso {
    
    [DataMember]
    public V184MessageLayoutTypeDso MessageLayoutType { get; set; }    
    
    [DataMember]
    public V184MarkingAsReadModeTypeDso MarkingAsReadModeType { get; set; }    
    
    [DataMember]
    public V184ConversationsOrderingModeDso ConversationsOrderingMode { get; set; }    
    
    [DataMember]
    public bool TitlebarNotificationsEnabled { get; set; }    
    
    [DataMember]
    public bool HideOfflineContacts { get; set; }    
    
    [DataMember]
    public bool ShowDayBreakHeaders { get; set; }    
    
    /// <summary>
    /// MessageDisplayMode is the only member here with a type that the V178 package does not have.
    /// </summary>
    [DataMember]
    public V184MessageDisplayModeDso MessageDisplayMode { get; set; }    
    
    [DataMember]
    public bool ShowUnreadConversationsAtTopOfDock { get; set; }    
    
    [DataMember]
    public bool ShowDockProfilePictures { get; set; }
  }
}
