/*
 * Data contract of two members. Its layout member is named MessageLayoutType, not
 * MessageLayoutPreference as in V165, so their serialized element names differ.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V167 {

  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v16/7/repository")]
  public sealed class V167WebClientPreferencesPackageDso {
    
    [DataMember]
    public V167MessageLayoutTypeDso MessageLayoutType { get; set; }    
    
    [DataMember]
    public V167MarkingAsReadModeTypeDso MarkingAsReadModeType { get; set; }
  }
}
