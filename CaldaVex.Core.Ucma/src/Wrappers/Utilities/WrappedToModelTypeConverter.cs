// ReSharper disable once CheckNamespace

namespace CaldaVex.Core.Ucma.Wrappers.Utilities {
  using System;
  using System.Globalization;
  using Common.Runtime;
  using CaldaVex.Core.Collaboration.Model.Users;
  using Collaboration.Presence;

  /// <summary>
  /// Extension methods that turn wrapper values into the collaboration model's user and presence
  /// types. Unrecognised string labels fall back to a default value, while unknown enum values
  /// throw ArgumentException.
  /// </summary>
  internal static class WrappedToModelTypeConverter {
    #region Methods

    public static PhoneNumber ToPhoneNumber(this WrappedPhoneNumber phoneNumber) {
      AssertionHelper.NotNull(phoneNumber, "phoneNumber");

      PhoneType type;
      // Matching is case-insensitive through the invariant culture, so "Mobile" and "MOBILE" both
      // give Mobile. Any unlisted label, such as "fax", becomes Other.
      switch (phoneNumber.PhoneType.ToLower(CultureInfo.InvariantCulture)) {
        case "work":
          type = PhoneType.Work;
          break;
        case "home":
          type = PhoneType.Home;
          break;
        case "mobile":
          type = PhoneType.Mobile;
          break;
        case "ip":
          type = PhoneType.IP;
          break;
        default:
          type = PhoneType.Other;
          break;
      }

      // The URI passes through unchanged; only the type label is interpreted.
      return new PhoneNumber(phoneNumber.Uri, type);
    }

    public static PresenceActivity ToPresenceActivity(this WrappedPresenceActivity presenceActivity) {
      AssertionHelper.NotNull(presenceActivity, "presenceActivity");

      // A null token is treated as empty and so maps to None. Matching here is exact and
      // case-sensitive, so "In-A-Meeting" also gives None.
      switch (presenceActivity.ActivityToken ?? string.Empty) {
        case "off-work":
          return PresenceActivity.OffWork;
        case "in-a-conference":
          return PresenceActivity.InAConference;
        case "on-the-phone":
          return PresenceActivity.OnThePhone;
        case "in-a-meeting":
          return PresenceActivity.InAMeeting;
        case "out-of-office":
          return PresenceActivity.OutOfOffice;
        case "urgent-interruptions-only":
          return PresenceActivity.UrgentInterruptionsOnly;
        case "inactive":
          return PresenceActivity.Inactive;
        default:
          return PresenceActivity.None;
      }
    }

    public static PhysicalAddress ToPhysicalAddres(this WrappedPhysicalAddress physicalAddress) {
      AssertionHelper.NotNull(physicalAddress, "physicalAddress");

      // Passes city code, country, state, street and zip code, in that order, to the model
      // constructor, so the parameter order there must match.
      return new PhysicalAddress(physicalAddress.CityCode, physicalAddress.Country, physicalAddress.State, physicalAddress.Street, physicalAddress.ZipCode);
    }

    public static DeviceType ToDeviceType(this WrappedDeviceType deviceType) {
      // Each listed member maps to the model member of the same name. Any other value, such as one
      // cast from an unassigned integer, throws ArgumentException instead of being defaulted.
      switch (deviceType) {
        case WrappedDeviceType.Custom:
          return DeviceType.Custom;
        case WrappedDeviceType.Computer:
          return DeviceType.Computer;
        case WrappedDeviceType.DeskPhone:
          return DeviceType.DeskPhone;
        case WrappedDeviceType.Mobile:
          return DeviceType.Mobile;
        case WrappedDeviceType.Undefined:
          return DeviceType.Undefined;
        case WrappedDeviceType.Web:
          return DeviceType.Web;
        default:
          throw new ArgumentException(string.Format("Cannot convert unknown device type '{0}'.", deviceType));
      }
    }

    public static PresenceState ToPresenceState(this WrappedPresenceAvailability presenceAvailability) {
      // The names differ between the two enums: Online becomes Available, IdleOnline becomes
      // AvailableIdle, IdleBusy becomes BusyIdle, and None becomes Unknown. Any unlisted value
      // throws ArgumentException.
      switch (presenceAvailability) {
        case WrappedPresenceAvailability.Online:
          return PresenceState.Available;
        case WrappedPresenceAvailability.IdleOnline:
          return PresenceState.AvailableIdle;
        case WrappedPresenceAvailability.Busy:
          return PresenceState.Busy;
        case WrappedPresenceAvailability.IdleBusy:
          return PresenceState.BusyIdle;
        case WrappedPresenceAvailability.DoNotDisturb:
          return PresenceState.DoNotDisturb;
        case WrappedPresenceAvailability.BeRightBack:
          return PresenceState.BeRightBack;
        case WrappedPresenceAvailability.Away:
          return PresenceState.Away;
        case WrappedPresenceAvailability.Offline:
          return PresenceState.Offline;
        case WrappedPresenceAvailability.None:
          return PresenceState.Unknown;
        default:
          throw new ArgumentException(string.Format("Cannot convert unknown presence availability '{0}'.", presenceAvailability));
      }
    }

    #endregion
  }
}
