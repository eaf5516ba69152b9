/*
 * Marking-as-read mode and message layout again, with the same members and order as the V167
 * enums, declared under this version's contract namespace.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V173
{
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/3/repository")]
    public enum V173MarkingAsReadModeTypeDso
    {
        [EnumMember]
        Automatic,
        [EnumMember]
        Manual
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/3/repository")]
    public enum V173MessageLayoutTypeDso
    {
        [EnumMember]
        ParagraphLayout,
        [EnumMember]
        TableLayout
    }
}
