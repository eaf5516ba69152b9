/*
 * Event data carrying the current session properties together with the names of the properties
 * that changed.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  using System;
  using System.Collections.Generic;
  using Common.Runtime;

  public sealed class WrappedAudioVideoMcuSessionPropertiesChangedEventArgs : EventArgs {
    #region Constructor

    public WrappedAudioVideoMcuSessionPropertiesChangedEventArgs(WrappedAudioVideoMcuSessionProperties audioVideoMcuSessionProperties, IEnumerable<string> changedPropertyNames) {
      // Only the properties object is checked for null. The name list is stored by reference as
      // given, so it may be null or empty.
      AssertionHelper.NotNull(audioVideoMcuSessionProperties, "audioVideoMcuSessionProperties");

      AudioVideoMcuSessionProperties = audioVideoMcuSessionProperties;
      ChangedPropertyNames = changedPropertyNames;
    }

    #endregion

    #region Properties

    public WrappedAudioVideoMcuSessionProperties AudioVideoMcuSessionProperties { get; }

    public IEnumerable<string> ChangedPropertyNames { get; }

    #endregion
  }
}
