namespace CaldaVex.Core.Host.Data.Configuration.General
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// Represents a validator for a <see cref="GeneralConfiguration"/> object.
    /// </summary>
    public sealed class GeneralConfigurationValidator : DataValidator<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>, IGeneralConfigurationValidator, IEquatable<GeneralConfigurationValidator>
    {
        /// <summary>
        /// Gets a value indicating whether optional modality selection is supported.
        /// </summary>
        public bool IsOptionalModalitySelectionSupported { get; }

        /// <summary>
        /// Gets a value indicating whether optional modality selection is enabled.
        /// </summary>
        public bool IsOptionalModalitySelectionEnabled { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralConfigurationValidator"/> class.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy"> The module configuration dependency policy. </param>
        /// <param name="supportedModalities"> The supported modalities. </param>
        public GeneralConfigurationValidator(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, AdminConfigurableModalities supportedModalities)
            : base(GetValidationRules(moduleConfigurationDependencyPolicy, supportedModalities))
        {
            IsOptionalModalitySelectionSupported = GetIsOptionalModalitySelectionSupported(moduleConfigurationDependencyPolicy);

            IsOptionalModalitySelectionEnabled = GetIsOptionalModalitySelectionEnabled(moduleConfigurationDependencyPolicy, supportedModalities);
        }

        /// <summary>
        /// Gets the validation rules for this object.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy"> The module configuration dependency policy. </param>
        /// <param name="supportedModalities"> The supported modalities. </param>
        /// <returns> Return the validation rules for this object. </returns>
        private static IEnumerable<IValidationRule<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>> GetValidationRules(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, AdminConfigurableModalities supportedModalities)
        {
            // Because this is an iterator, this null check does not run in the constructor's base
            // call. A null policy first throws in the body of the constructor.
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");

            // Rules are yielded in this order, so errors are reported in this order. The sequence
            // is lazy and is built once more each time it is enumerated, if the base class
            // enumerates it more than once.
            yield return new LicenseTokenMustBeSuppliedValidationRule();
            yield return new MaximumConcurrentDownloadsMustBePositiveValidationRule();
            yield return new MaximumConcurrentUploadsMustBePositiveValidationRule();
            yield return new AdminConfigurableModalitiesShouldContainAtLeastInstantMessagingOrGroupChatValidationRule();
            yield return new LogFilePathMustBeSuppliedValidationRule();
            yield return new InformationServicePortMustBeValidPortValidationRule();
            yield return new MaximumFileSizeForUploadsMustBeGreaterThanZeroValidationRule();
            yield return new MaximumMessageLengthMustBeGreaterThanZeroValidationRule();
            yield return new MaximumStoryLengthMustBeGreaterThanMaximumMessageLengthValidationRule();

            // Adds the optional-modality rule only when selection is enabled. Otherwise
            // OptionalModalities is never checked, whatever it holds.
            if (GetIsOptionalModalitySelectionEnabled(moduleConfigurationDependencyPolicy, supportedModalities))
            {
                yield return new OptionalModalitiesShouldBeAllowedOnlyWhenBothModalitiesEnabledValidationRule();
            }
        }

        /// <summary>
        /// Determines whether the <paramref name="moduleConfigurationDependencyPolicy"/> supports optional modality selection.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy"> The module configuration dependency policy. </param>
        /// <returns> Returns whether optional modality selection is supported. </returns>
        private static bool GetIsOptionalModalitySelectionSupported(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");

            return moduleConfigurationDependencyPolicy.IsModalitySelectionSupported;
        }

        /// <summary>
        /// Determines whether the <paramref name="moduleConfigurationDependencyPolicy"/> has optional modality selection enabled.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy"> The module configuration dependency policy. </param>
        /// <param name="supportedModalities"> The supported modalities. </param>
        /// <returns> Returns whether optional modality selection is enabled. </returns>
        private static bool GetIsOptionalModalitySelectionEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, AdminConfigurableModalities supportedModalities)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");

            // Enabled requires both that the policy supports selection and that the supported
            // modalities contain both InstantMessaging and GroupChat. For example, supported =
            // InstantMessaging only gives false even when selection is supported.
            return GetIsOptionalModalitySelectionSupported(moduleConfigurationDependencyPolicy) && supportedModalities.HasFlag(AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.GroupChat);
        }

        /// <summary>
        /// Determines whether the <paramref name="moduleConfigurationDependencyPolicy"/> has enable setting user photo property.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy"> The module configuration dependency policy. </param>
        /// <returns> Returns whether enable setting user photo property is enabled. </returns>
        private static bool GetIsEnableSetUserPhotoSelectionEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            // No null check here, unlike the other helpers; a null policy throws
            // NullReferenceException.
            return moduleConfigurationDependencyPolicy.ExpectedApplicationTypes.Contains(ApplicationType.User);
        }

        #region Object Equality Methods

        /// <summary>
        /// Creates a string representation of this object.
        /// </summary>
        /// <returns> Returns a string representation of this object. </returns>
        public override string ToString()
        {
            return string.Format("[General Configuration Validator : Is Optional Modality Selection Supported='{0}', Is Optional Modality Selection Enabled='{1}']", IsOptionalModalitySelectionSupported, IsOptionalModalitySelectionEnabled);
        }

        /// <summary>
        /// Determines whether this object is equal to another.
        /// </summary>
        /// <param name="other"> The other item to compare equality with. </param>
        /// <returns> Returns whether this object is equal to <paramref name="other"/>. </returns>
        public bool Equals(GeneralConfigurationValidator other)
        {
            // If the other object is null then this object cannot possibly be equal.
            if (other == null)
            {
                return false;
            }

            // If the objects are literally the same instance, or reference the same item, they are equal.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Equality compares only the two flags, not the rule set. Two validators built with
            // the same flags are equal, and the hash code below uses the same two values to stay
            // consistent.
            return IsOptionalModalitySelectionSupported == other.IsOptionalModalitySelectionSupported &&
                   IsOptionalModalitySelectionEnabled == other.IsOptionalModalitySelectionEnabled;
        }

        /// <summary>
        /// Determines whether this object is equal to another.
        /// </summary>
        /// <param name="obj"> The object to compare equality with. </param>
        /// <returns> Returns whether this object is equal to <paramref name="obj"/>. </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as GeneralConfigurationValidator);
        }

        /// <summary>
        /// Gets the hash code of this object.
        /// </summary>
        /// <returns> Returns the hash code for this object. </returns>
        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal validators give equal hash
            // codes.
            return new HashCodeBuilder()
                .AddItems(IsOptionalModalitySelectionSupported,
                          IsOptionalModalitySelectionEnabled).Result;
        }

        #endregion      
    }
}
