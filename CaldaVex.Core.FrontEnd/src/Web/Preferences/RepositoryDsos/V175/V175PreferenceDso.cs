/*
 * Stored conversation ordering, marking-as-read and layout preferences as data contract enums
 * under this version's namespace, with members written by name.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V175
{
    /// <summary>
    /// Not in the V173 set; MostRecentMessage is 0 and so the default.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/5/repository")]
    public enum V175ConversationsOrderingModeDso
    {
        [EnumMember]
        MostRecentMessage,
        [EnumMember]
        Alphabetical
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/5/repository")]
    public enum V175MarkingAsReadModeTypeDso
    {
        [EnumMember]
        Automatic,
        [EnumMember]
        Manual
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/5/repository")]
    public enum V175MessageLayoutTypeDso
    {
        [EnumMember]
        ParagraphLayout,
        [EnumMember]
        TableLayout
    }
}
