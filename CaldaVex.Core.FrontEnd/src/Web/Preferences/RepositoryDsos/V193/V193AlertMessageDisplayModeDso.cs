/*
 * Stored choice of how alert messages show, as a badge or by text colour; Badge is 0 and the
 * default.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V193
{
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v19/3/repository")]
    public enum V193AlertMessageDisplayModeDso
    {
        [EnumMember]
        Badge,
        [EnumMember]
        TextColor
    }
}
