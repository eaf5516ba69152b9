namespace CaldaVex.Core.Host.Licensing
{
    using System;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.Mobile.Session;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Host.Data.Licensing;

    /// <summary>
    ///     The outcome of validating the host's licence token (<c>global.license.token</c>) with the host data
    ///     library's licence token handler: the licences it grants, or why there are none.
    /// </summary>
    internal sealed class HostLicense
    {
        internal HostLicense(LicenseCollection licenses, string failureReason)
        {
            Licenses = licenses;
            FailureReason = failureReason;
        }

        /// <summary>
        ///     Gets the licences the token grants, or <c>null</c> when the token could not be verified.
        /// </summary>
        public LicenseCollection Licenses { get; }

        /// <summary>
        ///     Gets why the token could not be verified, or <c>null</c> when it was.
        /// </summary>
        public string FailureReason { get; }

        /// <summary>
        ///     Validates the given licence token. A token that cannot be verified for any reason (no issuer
        ///     certificate, a bad signature, expiry, a malformed token) gives a licence without licences.
        /// </summary>
        public static async Task<HostLicense> ValidateAsync(string licenseToken)
        {
            try
            {
                var licenseTokenHandlerFactory = new LicenseTokenHandlerFactory();
                await licenseTokenHandlerFactory.InitializeAsync();
                var licenses = licenseTokenHandlerFactory.CreateLicenseTokenHandler().ValidateLicenseToken(licenseToken);
                Logger.Info("Validated the licence token, which grants '{0}'.", licenses);
                return new HostLicense(licenses, null);
            }
            catch (LicenseTokenHandlerFactoryInitializationException ex)
            {
                return Failed("the licence token cannot be verified: " + (ex.InnerException ?? ex).Message, ex);
            }
            catch (LicenseTokenValidationException ex)
            {
                return Failed("the licence token is not valid (" + ex.FailureReason + ")", ex);
            }
            catch (ArgumentException ex)
            {
                return Failed("the licence token is not valid: " + ex.Message, ex);
            }
        }

        /// <summary>
        ///     Creates the per-session licence policy of a module: mobile sessions are limited to the licensed device
        ///     capacity; web users are licensed by user capacity, which does not limit sessions.
        /// </summary>
        public IUserServicesSessionLicenseEnforcementPolicy CreateSessionLicenseEnforcementPolicy(ModuleIdentifier module, IPoolManager poolManager)
        {
            if (Licenses == null)
            {
                return new UnlicensedSessionLicenseEnforcementPolicy("The service is not licensed as " + FailureReason + ".");
            }

            if (module != ModuleIdentifier.MobileChat)
            {
                return new UnlimitedSessionLicenseEnforcementPolicy();
            }

            var capacity = new EffectiveLicensedCapacityCalculator<UnlimitedDeviceCapacityLicense, LimitedDeviceCapacityLicense>().GetEffectiveLicensedCapacity(Licenses);
            return capacity.IsUnlimitedCapacity ? new UnlimitedSessionLicenseEnforcementPolicy()
                : capacity.MaximumCapacity > 0 ? new LimitedSessionLicenseEnforcementPolicy(capacity.MaximumCapacity, poolManager)
                : (IUserServicesSessionLicenseEnforcementPolicy)new UnlicensedSessionLicenseEnforcementPolicy("The licence grants no device capacity.");
        }

        public override string ToString()
        {
            return string.Format("[Host License: Licenses='{0}', Failure Reason='{1}']", (object)Licenses ?? "<none>", FailureReason ?? "<none>");
        }

        private static HostLicense Failed(string reason, Exception exception)
        {
            reason = reason.TrimEnd('.');
            Logger.Warn("The service is not licensed, as {0}. Every log-on will be refused.", reason);
            Logger.Verbose("The licence token validation failed.", exception);
            return new HostLicense(null, reason);
        }
    }
}
