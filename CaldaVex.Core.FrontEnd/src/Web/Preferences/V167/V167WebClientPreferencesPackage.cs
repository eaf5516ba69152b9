/*
 * Holds an immutable pair of V167 web client display settings, the message layout and the
 * mark-as-read mode, both set once through the constructor without any validation.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V167 {
    public sealed class V167WebClientPreferencesPackage {
        public V167WebClientPreferencesPackage(V167MessageLayoutType messageLayoutType, V167MarkingAsReadModeType markingAsReadModeType) {
            this.MessageLayoutType = messageLayoutType;
            this.MarkingAsReadModeType = markingAsReadModeType;
        }

        public V167MessageLayoutType MessageLayoutType { get; }

        public V167MarkingAsReadModeType MarkingAsReadModeType { get; }
    }
}
