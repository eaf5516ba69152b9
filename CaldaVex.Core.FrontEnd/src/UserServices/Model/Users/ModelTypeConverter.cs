/*
 * Extension methods that turn collaboration user values (phone numbers, presence activities,
 * postal addresses and device types) into the protocol model types of user services. Each method
 * stands alone and shares no state. The reference-type inputs, phone number and address, are
 * asserted non-null before use. The enum inputs are mapped case by case, so a value added to a
 * collaboration enum needs a matching case here or it falls back or throws.
 */
using System;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Runtime;
using DeviceType = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.DeviceType;
using PhoneNumber = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PhoneNumber;
using PhoneType = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PhoneType;
using PhysicalAddress = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PhysicalAddress;
using PresenceActivity = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PresenceActivity;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
	/// <summary>
	/// Maps collaboration user types onto the protocol model types used by user services.
	/// </summary>
	internal static class ModelTypeConverter
	{
		public static PhoneNumber ToPhoneNumber(this Collaboration.Model.Users.PhoneNumber phoneNumber)
		{
			// Asserting first means a null phone number fails here rather than with a
			// NullReferenceException on PhoneType.
			AssertionHelper.NotNull(phoneNumber, "phoneNumber");

			PhoneType convertedPhoneType;
			// Unknown phone types fall back to Other rather than throwing, unlike the presence and
			// device conversions.
			switch (phoneNumber.PhoneType)
			{
				case Collaboration.Model.Users.PhoneType.Work:
					convertedPhoneType = PhoneType.Work;
					break;
				case Collaboration.Model.Users.PhoneType.Home:
					convertedPhoneType = PhoneType.Home;
					break;
				case Collaboration.Model.Users.PhoneType.Mobile:
					convertedPhoneType = PhoneType.Mobile;
					break;
				// This is the only phone case whose names differ: collaboration IP becomes
				// protocol Ip.
				case Collaboration.Model.Users.PhoneType.IP:
					convertedPhoneType = PhoneType.Ip;
					break;
				default:
					convertedPhoneType = PhoneType.Other;
					break;
			}

			// Only the type is translated; the number string is passed through unchanged.
			return new PhoneNumber(phoneNumber.Number, convertedPhoneType);
		}

		/// <summary>
		/// The input is an enum value, so there is no null assertion; an integer cast to the enum
		/// that matches no case still reaches the default branch.
		/// </summary>
		public static PresenceActivity ToPresenceActivity(this Collaboration.Model.Users.PresenceActivity presenceActivity)
		{
			// Values outside the listed cases throw ArgumentException.
			switch (presenceActivity)
			{
				case Collaboration.Model.Users.PresenceActivity.OffWork:
					return PresenceActivity.OffWork;
				case Collaboration.Model.Users.PresenceActivity.InAConference:
					return PresenceActivity.InAConference;
				case Collaboration.Model.Users.PresenceActivity.OnThePhone:
					return PresenceActivity.OnThePhone;
				case Collaboration.Model.Users.PresenceActivity.InAMeeting:
					return PresenceActivity.InAMeeting;
				case Collaboration.Model.Users.PresenceActivity.OutOfOffice:
					return PresenceActivity.OutOfOffice;
				case Collaboration.Model.Users.PresenceActivity.UrgentInterruptionsOnly:
					return PresenceActivity.UrgentInterruptionsOnly;
				case Collaboration.Model.Users.PresenceActivity.Inactive:
					return PresenceActivity.Inactive;
				// None is listed explicitly, so it maps to protocol None instead of throwing.
				case Collaboration.Model.Users.PresenceActivity.None:
					return PresenceActivity.None;
				default:
					throw new ArgumentException(string.Format("Cannot convert unknown activity token '{0}'.", presenceActivity));
			}
		}

		/// <summary>
		/// Every field is copied as it is, with no trimming or validation; for example, a null
		/// State stays null in the result.
		/// </summary>
		public static PhysicalAddress ToPhysicalAddres(this Collaboration.Model.Users.PhysicalAddress physicalAddress)
		{
			AssertionHelper.NotNull(physicalAddress, "physicalAddress");
			// The constructor takes city, country, state, street, zip in that order; swapping
			// these string arguments would still compile.
			return new PhysicalAddress(physicalAddress.CityCode, physicalAddress.Country, physicalAddress.State, physicalAddress.Street, physicalAddress.ZipCode);
		}

		/// <summary>
		/// As with presence, the input is an enum value and is not asserted.
		/// </summary>
		public static DeviceType ToDeviceType(this Collaboration.Model.Users.DeviceType deviceType)
		{
			// Every listed device type maps to the value of the same name; any other value throws
			// ArgumentException.
			switch (deviceType)
			{
				case Collaboration.Model.Users.DeviceType.Custom:
					return DeviceType.Custom;
				case Collaboration.Model.Users.DeviceType.Computer:
					return DeviceType.Computer;
				case Collaboration.Model.Users.DeviceType.DeskPhone:
					return DeviceType.DeskPhone;
				case Collaboration.Model.Users.DeviceType.Mobile:
					return DeviceType.Mobile;
				case Collaboration.Model.Users.DeviceType.Undefined:
					return DeviceType.Undefined;
				case Collaboration.Model.Users.DeviceType.Web:
					return DeviceType.Web;
				default:
					// The message includes the unmatched value, for example a cast integer such as
					// 42 shows as '42'.
					throw new ArgumentException(string.Format("Cannot convert unknown device type '{0}'.", deviceType));
			}
		}
	}
}
