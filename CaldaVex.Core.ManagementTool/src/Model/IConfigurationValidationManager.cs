using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Licensing;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	///     Describes a facility that manages the validation of a configuration and also provides the ability
	///     to force individual validators to validate certain parts of the configuration.
	/// </summary>
	internal interface IConfigurationValidationManager
	{
		/// <summary>
		/// Raised when the set of validators changes.
		/// </summary>
		event EventHandler<EventArgs> ValidatorsChanged;

		/// <summary>
		/// Raised when the validation errors change.
		/// </summary>
		event EventHandler<EventArgs> ValidationErrorsChanged;
       
		IEnumerable<IValidationError> ValidationErrors { get; }

		IDataValidator<LicenseCollection, LicenseValidationErrorCode> LicenseDataValidator { get; }

		IDataValidator<ICertificate, CertificateValidationErrorCode> ServerSslCertificateValidator { get; }
        
		IDataValidator<ICertificate, CertificateValidationErrorCode> TokenSigningCertificateValidator { get; }
        
		IUcmaConfigurationValidator UcmaConfigurationValidator { get; }

		IGeneralConfigurationValidator GeneralConfigurationValidator { get; }

		/// <summary>
		/// Binds the validators to the given configuration; call before NotifyConfigurationUpdated.
		/// </summary>
		void Initialize( IConfiguration configurationReference );

		/// <summary>
		/// Call after editing the configuration so the validators run again.
		/// </summary>
		void NotifyConfigurationUpdated();
	}
}
