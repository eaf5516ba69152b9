// ReSharper disable once CheckNamespace

namespace CaldaVex.Core.Host.Data.Configuration.Mobile;

using CaldaVex.Core.Common.Runtime.Validation;

/// <summary>Validation rule ensuring the mobile pool connection string is supplied.</summary>
/// <seealso cref="IValidationRule{TData, TErrorCode}" />
internal sealed class PoolConnectionStringMustBeValidValidationRule : BaseConnectionStringMustBeValidValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
{
	/// <summary>
	/// These error instances are static and shared, so every validation returns the same two
	/// objects.
	/// </summary>
	private static readonly ValidationError<MobileModuleValidationErrorCode> InvalidFormatValidationError = new(MobileModuleValidationErrorCode.PoolConnectionStringInvalidFormat, "The mobile pool connection string is in an invalid format.");
	private static readonly ValidationError<MobileModuleValidationErrorCode> EmptyValidationError = new(MobileModuleValidationErrorCode.PoolConnectionStringNotSpecified, "The mobile pool connection string must be supplied.");
	protected override ValidationError<MobileModuleValidationErrorCode> EmptyDatabaseConnectionStringError => EmptyValidationError;
	protected override ValidationError<MobileModuleValidationErrorCode> InvalidDatabaseConnectionStringError => InvalidFormatValidationError;

	/// <summary>
	/// This supplies the string that the base rule checks for emptiness and format.
	/// </summary>
	protected override string GetDatabaseConnectionString(IReadOnlyMobileModuleConfiguration data)
	{
		return data.DatabaseConnectionString;
	}
	/// <summary>
	/// The connection string counts as applicable only when pooling is enabled.
	/// </summary>
	protected override bool IsDatabaseConnectionApplicable(IReadOnlyMobileModuleConfiguration data)
	{
		return data.PoolingEnabled;
	}
}
