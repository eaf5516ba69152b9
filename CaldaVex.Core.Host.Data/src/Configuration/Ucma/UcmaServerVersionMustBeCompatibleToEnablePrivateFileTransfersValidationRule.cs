namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.Host.Data.Configuration.General;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a rule that checks whether the UCMA server version is compatible with private file transfers in the context of <see cref="IReadOnlyUcmaAdaptorConfiguration"/>.
    /// </summary>
    internal sealed class UcmaServerVersionMustBeCompatibleToEnablePrivateFileTransfersValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        #region Fields

        /// <summary>
        /// The general configuration.
        /// </summary>
        private readonly IReadOnlyGeneralConfiguration generalConfiguration;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UcmaServerVersionMustBeCompatibleToEnablePrivateFileTransfersValidationRule"/> class.
        /// </summary>
        /// <param name="generalConfiguration">The general configuration.</param>
        public UcmaServerVersionMustBeCompatibleToEnablePrivateFileTransfersValidationRule(IReadOnlyGeneralConfiguration generalConfiguration)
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

            // Read when Validate runs, so later changes to the general configuration affect the
            // result.
            var supportedModalities = generalConfiguration.AdminConfigurableModalities;

            // HasFlag on this combined value is true only when both instant messaging and private
            // file transfer are enabled; either alone skips the check.
            const AdminConfigurableModalities instantMessagingAndPrivateFileTransferModalitiesFlag = AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.PrivateFileTransfer;

            // The validator adds this rule for every configuration, so this modality check is what
            // keeps it from reporting an error when private file transfer is off.
            if (supportedModalities.HasFlag(instantMessagingAndPrivateFileTransferModalitiesFlag) && data.ServerVersion != UcmaServerVersion.SkypeForBusiness2015 && data.ServerVersion != UcmaServerVersion.SkypeForBusiness2019)
            {
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.PrivateFileTransfersRequiresCompatibleUcmaServerVersion, "Only Skype for Business 2015 & 2019 supports private file transfers.");
            }
        }

        #endregion Methods
    }
}
