/*
 * Rejects the Sfbo setup when the general configuration enables any modality in the excluded mask.
 * The outcome depends only on the general configuration captured at construction, not on the
 * adaptor configuration passed to Validate.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration.General;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	internal sealed class OnlySupportedModalitiesMustBeEnabledValidationRule : IValidationRule<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>
	{
		/// <summary>
		/// Bit mask tested against the admin-configurable modalities value after that value is cast
		/// to int.
		/// </summary>
		private const int UnsupportedModalities = 14;

		private readonly IReadOnlyGeneralConfiguration generalConfiguration;

		public OnlySupportedModalitiesMustBeEnabledValidationRule(IReadOnlyGeneralConfiguration generalConfiguration)
		{
			AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

			this.generalConfiguration = generalConfiguration;
		}

		public IEnumerable<ValidationError<SfboValidationErrorCode>> Validate(IReadOnlySfboAdaptorConfiguration data)
		{
			// A nonzero AND means at least one bit is shared with the mask; one error is yielded
			// however many bits match.
			if ((UnsupportedModalities & (int)generalConfiguration.AdminConfigurableModalities) > 0)
			{
				yield return new ValidationError<SfboValidationErrorCode>(SfboValidationErrorCode.InvalidRequestedSupportedModalities, "The SfBO connector does not support all of the request modalities.");
			}
		}
	}
}
