/*
 * The same three enums and members as the V175 set, conversation ordering, marking-as-read and
 * message layout, under this version's contract namespace.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V176
{
    /// <summary>
    /// Serialized by member name, not by number.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/6/repository")]
    public enum V176ConversationsOrderingModeDso
    {
        [EnumMember]
        MostRecentMessage,
        [EnumMember]
        Alphabetical
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/6/repository")]
    public enum V176MarkingAsReadModeTypeDso
    {
        [EnumMember]
        Automatic,
        [EnumMember]
        Manual
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/6/repository")]
    public enum V176MessageLayoutTypeDso
    {
        [EnumMember]
        ParagraphLayout,
        [EnumMember]
        TableLayout
    }
}
