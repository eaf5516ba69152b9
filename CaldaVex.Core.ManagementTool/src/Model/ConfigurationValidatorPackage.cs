using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Licensing;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Represents a collection of validators for configurations.
	/// </summary>
	internal sealed class ConfigurationValidatorPackage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationValidatorPackage"/> class.
		/// </summary>
		/// <param name="licenseDataValidator">
		/// The license data validator to use.
		/// </param>
		/// <param name="serverSslCertificateValidator">
		/// The server SSL certificate validator to use.
		/// </param>
		/// <param name="tokenSigningCertificateValidator">
		/// The token signing certificate validator to use.
		/// </param>
		/// <param name="ucmaConfigurationValidator">
		/// The UCMA configuration validator to use.
		/// </param>
		/// <param name="generalConfigurationValidator">
		/// The general configuration validator to use.
		/// </param>
		/// <param name="configurationValidator">
		/// The configuration validator to use.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="licenseDataValidator"/> is <see langword="null"/>.
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="serverSslCertificateValidator"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="tokenSigningCertificateValidator"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="ucmaConfigurationValidator"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="generalConfigurationValidator"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="configurationValidator"/> is <see langword="null"/>.
		/// </para>
		/// </exception>
		public ConfigurationValidatorPackage(
			IDataValidator<LicenseCollection, LicenseValidationErrorCode> licenseDataValidator,
			IDataValidator<ICertificate, CertificateValidationErrorCode> serverSslCertificateValidator,
			IDataValidator<ICertificate, CertificateValidationErrorCode> tokenSigningCertificateValidator,
			IUcmaConfigurationValidator ucmaConfigurationValidator,
			IGeneralConfigurationValidator generalConfigurationValidator,
			IConfigurationValidator configurationValidator)
		{
			// Every validator is required, so consumers can read any property of the package
			// without a null check.
			AssertionHelper.NotNull(licenseDataValidator, nameof(licenseDataValidator));
			AssertionHelper.NotNull(serverSslCertificateValidator, nameof(serverSslCertificateValidator));
			AssertionHelper.NotNull(tokenSigningCertificateValidator, nameof(tokenSigningCertificateValidator));
			AssertionHelper.NotNull(ucmaConfigurationValidator, nameof(ucmaConfigurationValidator));
			AssertionHelper.NotNull(generalConfigurationValidator, nameof(generalConfigurationValidator));
			AssertionHelper.NotNull(configurationValidator, nameof(configurationValidator));

			// The two certificate validators share a type, so swapping these arguments at a call
			// site compiles but validates each certificate with the other's rules.
			this.LicenseDataValidator = licenseDataValidator;
			this.ServerSslCertificateValidator = serverSslCertificateValidator;
			this.TokenSigningCertificateValidator = tokenSigningCertificateValidator;
			this.UcmaConfigurationValidator = ucmaConfigurationValidator;
			this.GeneralConfigurationValidator = generalConfigurationValidator;
			this.ConfigurationValidator = configurationValidator;
		}

		/// <summary>
		/// Gets the license data validator.
		/// </summary>
		public IDataValidator<LicenseCollection, LicenseValidationErrorCode> LicenseDataValidator
		{
			get;
		}

		/// <summary>
		/// Gets the server SSL certificate validator.
		/// </summary>
		public IDataValidator<ICertificate, CertificateValidationErrorCode> ServerSslCertificateValidator
		{
			get;
		}

		/// <summary>
		/// Gets the token signing certificate validator.
		/// </summary>
		public IDataValidator<ICertificate, CertificateValidationErrorCode> TokenSigningCertificateValidator
		{
			get;
		}

		/// <summary>
		/// Gets the UCMA configuration validator.
		/// </summary>
		public IUcmaConfigurationValidator UcmaConfigurationValidator
		{
			get;
		}

		/// <summary>
		/// Gets the general configuration validator.
		/// </summary>
		public IGeneralConfigurationValidator GeneralConfigurationValidator
		{
			get;
		}

		/// <summary>
		/// Gets the configuration validator.
		/// </summary>
		public IConfigurationValidator ConfigurationValidator
		{
			get;
		}
	}
}
