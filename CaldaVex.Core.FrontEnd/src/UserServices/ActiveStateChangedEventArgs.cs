namespace CaldaVex.Core.FrontEnd.UserServices {

  using System;

  /// <summary>
  /// Specifies the current active state.
  /// </summary>
  public sealed class ActiveStateChangedEventArgs : EventArgs {

    /* Constructor */
    public ActiveStateChangedEventArgs(Boolean isActive) {
      // True means user services is keeping its session alive.
      IsActive = isActive;
    }

    /* Properties */
    /// <remarks>
    /// True indicates that user services is currently active and keeping its session alive. False indicates that user services is currently inactive.
    /// </remarks>
    public Boolean IsActive { get; }
  }
}
