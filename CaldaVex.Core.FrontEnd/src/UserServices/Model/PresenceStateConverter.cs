using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;
using CPS = CaldaVex.Core.Collaboration.Model.Users.PresenceState;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
  using PresenceState = CaldaVex.Core.Collaboration.Model.Users.PresenceState;

  /// <summary>
  /// This component is used to convert the <see cref="PresenceState"/> from the Common Presence Service and the 
  /// <see cref="PresenceState"/> from the container
  /// </summary>
  /// <remarks>This component converts presence state in the Common Presence Service to the presence state in the container and vice versa</remarks>
  public static class PresenceStateConverter
  {
    /// <summary>
    /// Converts the specified enum
    /// </summary>
    /// <param name="presenceState">Foundation Framework presence state</param>
    /// <returns>Representing Common Presence Service presence state</returns>
    public static Protocol.Model.Users.PresenceState ToMobilePresenceState(this Compatibility.Model.Contacts.PresenceState presenceState)
    {
      // Any compatibility state without an explicit case, including Unknown and any value added
      // later, falls through to the default and becomes Unknown on the protocol side.
      switch (presenceState)
      {
        case Compatibility.Model.Contacts.PresenceState.Available:
          return Protocol.Model.Users.PresenceState.Available;

        case Compatibility.Model.Contacts.PresenceState.AvailableIdle:
          return Protocol.Model.Users.PresenceState.AvailableIdle;

        case Compatibility.Model.Contacts.PresenceState.Away:
          return Protocol.Model.Users.PresenceState.Away;

        case Compatibility.Model.Contacts.PresenceState.BeRightBack:
          return Protocol.Model.Users.PresenceState.BeRightBack;

        case Compatibility.Model.Contacts.PresenceState.Busy:
          return Protocol.Model.Users.PresenceState.Busy;

        case Compatibility.Model.Contacts.PresenceState.BusyIdle:
          return Protocol.Model.Users.PresenceState.BusyIdle;

        case Compatibility.Model.Contacts.PresenceState.DoNotDisturb:
          return Protocol.Model.Users.PresenceState.DoNotDisturb;

        case Compatibility.Model.Contacts.PresenceState.Offline:
          return Protocol.Model.Users.PresenceState.Offline;

        // Protocol Unknown is the catch-all, so a new compatibility state maps to Unknown here
        // until a case is added for it.
        default:
          return Protocol.Model.Users.PresenceState.Unknown;
      }
    }

    /// <summary>
    /// Converts the specified Core.Collaboration presence state to UserServices presence state
    /// </summary>
    /// <param name="presenceState">Core.Collaboration presence state</param>
    /// <returns>The equivalent UserServices presence state</returns>
    public static Protocol.Model.Users.PresenceState ToUserServicesPresenceState(this PresenceState presenceState)
    {
      // Unlike the other converters, every known collaboration state, Unknown included, has its
      // own case. An out-of-range value leaves the switch and is handled after it.
      switch (presenceState)
      {
        case CPS.Available:
          return Protocol.Model.Users.PresenceState.Available;

        case CPS.AvailableIdle:
          return Protocol.Model.Users.PresenceState.AvailableIdle;

        case CPS.Away:
          return Protocol.Model.Users.PresenceState.Away;

        case CPS.BeRightBack:
          return Protocol.Model.Users.PresenceState.BeRightBack;

        case CPS.Busy:
          return Protocol.Model.Users.PresenceState.Busy;

        case CPS.BusyIdle:
          return Protocol.Model.Users.PresenceState.BusyIdle;

        case CPS.DoNotDisturb:
          return Protocol.Model.Users.PresenceState.DoNotDisturb;

        case CPS.Offline:
          return Protocol.Model.Users.PresenceState.Offline;

        case CPS.Unknown:
          return Protocol.Model.Users.PresenceState.Unknown;
      }

      // Reached only for a value with no case above, such as an integer cast to the enum. It
      // returns Unknown rather than throwing.
      return Protocol.Model.Users.PresenceState.Unknown;
    }

    /// <summary>
    /// Converts the specified enum
    /// </summary>
    /// <param name="presenceState">Common Presence Service presence state</param>
    /// <returns>Representing Core.Collaboration presence state</returns>
    public static PresenceState ToCollaborationPresenceState(this Protocol.Model.Users.PresenceState presenceState)
    {
      // Protocol Unknown and any state without a case map to collaboration Unknown, so converting
      // to protocol and back loses nothing for the eight named states.
      switch (presenceState)
      {
          case Protocol.Model.Users.PresenceState.Available:
              return CPS.Available;

          case Protocol.Model.Users.PresenceState.AvailableIdle:
              return CPS.AvailableIdle;

          case Protocol.Model.Users.PresenceState.Away:
              return CPS.Away;

          case Protocol.Model.Users.PresenceState.BeRightBack:
              return CPS.BeRightBack;

          case Protocol.Model.Users.PresenceState.Busy:
              return CPS.Busy;

          case Protocol.Model.Users.PresenceState.BusyIdle:
              return CPS.BusyIdle;

          case Protocol.Model.Users.PresenceState.DoNotDisturb:
              return CPS.DoNotDisturb;

          case Protocol.Model.Users.PresenceState.Offline:
              return CPS.Offline;

          default:
              return CPS.Unknown;
      }
    }

    /// <summary>
    /// Converts the specified Common Presence Service presence state to Foundation Framework presence state
    /// </summary>
    /// <param name="presenceState">Common Presence Service presence state</param>
    /// <returns>Representing Compatibility.Model presence state</returns>
    public static Compatibility.Model.Contacts.PresenceState ToFcfPresenceState(this Protocol.Model.Users.PresenceState presenceState)
    {
      // This is the reverse of ToMobilePresenceState for the eight named states. Anything else,
      // including protocol Unknown, becomes compatibility Unknown.
      switch (presenceState)
      {
        case Protocol.Model.Users.PresenceState.Available:
          return Compatibility.Model.Contacts.PresenceState.Available;

        case Protocol.Model.Users.PresenceState.AvailableIdle:
          return Compatibility.Model.Contacts.PresenceState.AvailableIdle;

        case Protocol.Model.Users.PresenceState.Away:
          return Compatibility.Model.Contacts.PresenceState.Away;

        case Protocol.Model.Users.PresenceState.BeRightBack:
          return Compatibility.Model.Contacts.PresenceState.BeRightBack;

        case Protocol.Model.Users.PresenceState.Busy:
          return Compatibility.Model.Contacts.PresenceState.Busy;

        case Protocol.Model.Users.PresenceState.BusyIdle:
          return Compatibility.Model.Contacts.PresenceState.BusyIdle;

        case Protocol.Model.Users.PresenceState.DoNotDisturb:
          return Compatibility.Model.Contacts.PresenceState.DoNotDisturb;

        case Protocol.Model.Users.PresenceState.Offline:
          return Compatibility.Model.Contacts.PresenceState.Offline;

        default:
          return Compatibility.Model.Contacts.PresenceState.Unknown;
      }
    }
  }
}
