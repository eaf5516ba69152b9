/*
 * Stored marking-as-read mode and message layout as data contract enums, each under this version's
 * own contract namespace.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V167
{
    /// <summary>
    /// Automatic is 0 and the default.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v16/7/repository")]
    public enum V167MarkingAsReadModeTypeDso
    {
        [EnumMember]
        Automatic,
        [EnumMember]
        Manual
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v16/7/repository")]
    public enum V167MessageLayoutTypeDso
    {
        [EnumMember]
        ParagraphLayout,
        [EnumMember]
        TableLayout
    }
}
