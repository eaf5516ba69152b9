namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.Host.Data.Configuration.General;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a rule that checks whether the UCMA server version is compatible with audio modality in the context of <see cref="IReadOnlyUcmaAdaptorConfiguration"/>.
    /// </summary>
    internal sealed class UcmaServerVersionMustBeCompatibleToEnableAudioModalityValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        #region Fields

        /// <summary>
        /// The general configuration.
        /// </summary>
        private readonly IReadOnlyGeneralConfiguration generalConfiguration;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UcmaServerVersionMustBeCompatibleToEnableAudioModalityValidationRule" /> class.
        /// </summary>
        /// <param name="generalConfiguration">The general configuration.</param>
        public UcmaServerVersionMustBeCompatibleToEnableAudioModalityValidationRule(IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            this.generalConfiguration = generalConfiguration;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Validates the provided validation data.
        /// </summary>
        /// <param name="data">The validation data.</param>
        /// <returns>The validation error(s), if any.</returns>
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate(IReadOnlyUcmaAdaptorConfiguration data)
        {
            AssertionHelper.NotNull(data, "data");

            // Read when Validate runs, not when the rule is built, so the modalities are those
            // current at validation time.
            var supportedModalities = generalConfiguration.AdminConfigurableModalities;

            // HasFlag on this combined value is true only when both instant messaging and audio
            // are enabled; audio alone does not trigger the check.
            const AdminConfigurableModalities instantMessagingAndAudioModalitiesFlag = AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.Audio;

            // Any server version other than the two listed fails, including versions added to the
            // enumeration later.
            if (supportedModalities.HasFlag(instantMessagingAndAudioModalitiesFlag) && data.ServerVersion != UcmaServerVersion.SkypeForBusiness2015 && data.ServerVersion != UcmaServerVersion.SkypeForBusiness2019)
            {
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.AudioModalityRequiresCompatibleUcmaServerVersion, "Only Skype for Business 2015 & 2019 supports audio.");
            }
        }

        #endregion Methods
    }
}
