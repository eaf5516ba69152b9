/*
 * Checks a mobile module configuration's Apple push settings and lazily yields one error for each
 * missing or invalid value: hostname, port and certificate thumbprint. The three checks are
 * independent, so one configuration can yield up to three errors.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Mobile
{
	internal sealed class ApnsPushConfigurationMustBeValidValidationRule : IValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
	{
		public IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
		{
			// Validate is an iterator, so this null check runs only when the returned sequence is
			// enumerated, not when Validate is called.
			AssertionHelper.NotNull(data, nameof(data));

			// No checks apply when Apple is not among the supported platforms or when APNS is
			// disabled, so the sequence ends empty.
			if (!data.SupportedPlatforms.HasFlag(MobilePlatforms.Apple) || data.IsApnsDisabled)
			{
				yield break;
			}

			if (string.IsNullOrWhiteSpace(data.ApnsHostname))
			{
				yield return new ValidationError<MobileModuleValidationErrorCode>(MobileModuleValidationErrorCode.ApnsHostnameNotSpecified, "The Apple Push Notification Service hostname is not specified.");
			}

			if (!NetworkAddressHelper.IsPortValid(data.ApnsPort))
			{
				yield return new ValidationError<MobileModuleValidationErrorCode>(MobileModuleValidationErrorCode.ApnsPortNotValid, "The Apple Push Notification Service port number is not valid.");
			}

			if (string.IsNullOrWhiteSpace(data.ApnsCertificateThumbprint))
			{
				yield return new ValidationError<MobileModuleValidationErrorCode>(MobileModuleValidationErrorCode.ApnsCertificateThumbprintNotSpecified, "The APNS certificate thumbprint is not specified.");
			}
		}
	}
}
