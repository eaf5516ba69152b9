/*
 * Stored message layout as a data contract; members serialize by name, so renaming one changes the
 * stored form.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V165
{
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v16/5/repository")]
    public enum V165MessageLayoutTypeValueDso
    {
        [EnumMember]
        ParagraphLayout,
        [EnumMember]
        TableLayout
    }
}
