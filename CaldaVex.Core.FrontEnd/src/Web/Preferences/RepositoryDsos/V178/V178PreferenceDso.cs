/*
 * Stored preference enums for this version: conversation ordering, marking-as-read, message layout
 * and message whitespace, each a data contract under its own versioned namespace with members
 * written by name.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V178
{
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/8/repository")]
    public enum V178ConversationsOrderingModeDso
    {
        [EnumMember]
        MostRecentMessage,
        [EnumMember]
        Alphabetical
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/8/repository")]
    public enum V178MarkingAsReadModeTypeDso
    {
        [EnumMember]
        Automatic,
        [EnumMember]
        Manual
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/8/repository")]
    public enum V178MessageLayoutTypeDso
    {
        [EnumMember]
        ParagraphLayout,
        [EnumMember]
        TableLayout
    }

    /// <summary>
    /// Not in the V176 set; Expanded is 0 and the default, Collapsed is 1.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/8/repository")]
    public enum V178MessageWhitespaceModeDso
    {
        [EnumMember]
        Expanded,
        [EnumMember]
        Collapsed
    }
}
