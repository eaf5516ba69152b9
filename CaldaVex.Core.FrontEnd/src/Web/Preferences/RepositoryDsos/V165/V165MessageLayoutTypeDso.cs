/*
 * Data contract that wraps a single MessageLayoutType value, so the value is serialized as its own
 * nested element.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V165 {

  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://schemas.vendor.example/web/v16/5/repository")]
  public sealed class V165MessageLayoutTypeDso {

    [DataMember]
    public V165MessageLayoutTypeValueDso MessageLayoutType { get; set; }
  }
}
