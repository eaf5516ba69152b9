/*
 * Immutable join options that name the leader assignment and the access level to use for an ad hoc
 * conference.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  public sealed class WrappedConferenceJoinOptions {
    #region Constructors

    public WrappedConferenceJoinOptions(WrappedAutomaticLeaderAssignment adHocConferenceAutomaticLeaderAssignment, WrappedConferenceAccessLevel adHocConferenceAccessLevel) {
      AdHocConferenceAutomaticLeaderAssignment = adHocConferenceAutomaticLeaderAssignment;
      AdHocConferenceAccessLevel = adHocConferenceAccessLevel;
    }

    #endregion

    #region Properties

    public WrappedAutomaticLeaderAssignment AdHocConferenceAutomaticLeaderAssignment { get; }

    public WrappedConferenceAccessLevel AdHocConferenceAccessLevel { get; }

    #endregion

    #region Methods

    /// <summary>
    /// Formats both values into one bracketed line for logs. Each enum prints by name, or as a
    /// number if the value is not a defined member.
    /// </summary>
    public override string ToString() {
      return string.Format("[WrappedConferenceJoinOptions: Ad-Hoc Conference Leader Assignment='{0}', Ad-Hoc Conference Access Level='{1}']", AdHocConferenceAutomaticLeaderAssignment, AdHocConferenceAccessLevel);
    }

    #endregion
  }
}
