/*
 * Data contract whose only member, MessageLayoutPreference, holds the layout wrapper
 * V165MessageLayoutTypeDso.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V165 {

  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v16/5/repository")]
  public sealed class V165WebClientPreferencesPackageDso {

    [DataMember]
    public V165MessageLayoutTypeDso MessageLayoutPreference { get; set; }
  }
}
