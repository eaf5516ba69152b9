namespace CaldaVex.Core.Host.Licensing
{
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.Host.Data.Licensing;

    /// <summary>
    ///     The licence enforcement policy that log-on asserts for one module: the host's licence must have been
    ///     verified, must be within its validity period, and must meet the module's licence rules, each time it is
    ///     asked.
    /// </summary>
    internal sealed class GlobalLicenseEnforcementPolicy : IGlobalLicenseEnforcementPolicy
    {
        private readonly HostLicense license;

        private readonly IDataValidator<LicenseCollection, LicenseValidationErrorCode> licenseValidator;

        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GlobalLicenseEnforcementPolicy" /> class.
        /// </summary>
        /// <param name="license">The host's validated licence token.</param>
        /// <param name="licenseValidator">The validator holding the module's licence rules.</param>
        /// <param name="timestampProvider">The source of the current time.</param>
        public GlobalLicenseEnforcementPolicy(HostLicense license, IDataValidator<LicenseCollection, LicenseValidationErrorCode> licenseValidator, ITimestampProvider timestampProvider)
        {
            AssertionHelper.NotNull(license, nameof(license));
            AssertionHelper.NotNull(licenseValidator, nameof(licenseValidator));
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));

            this.license = license;
            this.licenseValidator = licenseValidator;
            this.timestampProvider = timestampProvider;
        }

        /// <summary>
        ///     Completes when the service is licensed.
        /// </summary>
        /// <exception cref="LicenseComplianceException">The service is not licensed; the message says why.</exception>
        public Task AssertCompliantAsync()
        {
            var licenses = this.license.Licenses;
            if (licenses == null)
            {
                throw new LicenseComplianceException("The service is not licensed as " + this.license.FailureReason + ".");
            }

            var now = this.timestampProvider.GetDateTimeOffset();
            if (now < licenses.ValidFrom || now > licenses.ValidUntil)
            {
                throw new LicenseComplianceException(string.Format("The service is not licensed as the licence is valid from '{0}' until '{1}' only.", licenses.ValidFrom, licenses.ValidUntil));
            }

            var errors = this.licenseValidator.Validate(licenses).ToList();
            if (errors.Any())
            {
                throw new LicenseComplianceException("The service is not licensed as " + string.Join(" ", errors.Select(e => e.ErrorMessage)));
            }

            return Task.CompletedTask;
        }

        public override string ToString()
        {
            return string.Format("[Global License Enforcement Policy: License='{0}']", this.license);
        }
    }
}
