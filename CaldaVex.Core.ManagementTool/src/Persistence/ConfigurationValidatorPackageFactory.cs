using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Persistence
{
    /// <summary>
    /// Implements a Management Tool based configuration validator package factory wherein Management Toole specific classes are provided to encapuslate a complete 
    /// package of configuration validators that should be used to validate a configuration managed by the Management Tool.
    /// </summary>
    internal sealed class ConfigurationValidatorPackageFactory : IConfigurationValidatorPackageFactory
    {
        /// <summary>
        /// Constructs the configuration validator package factory.
        /// </summary>
        /// <param name="licenseDataValidatorFactory">The license validator factory to be used to create the license validator to be packaged with the remainder of the bundle.</param>
        /// <param name="serverSslCertificateValidatorFactory">The server SSL certificate validator factory used to creat the server SSL certificate validator used when packaging the package.</param>
        /// <param name="tokenSigningCertificateValidatorFactory">The token signing certificate validator factory used to create the token signing certificate validator used when packaging the package.</param>
        /// <param name="ucmaConfigurationValidatorFactory">The ucma configuration validator factory used to create the ucma configuration validator used when packaging the package.</param>
        /// <param name="generalConfigurationValidatorFactory">The general configuration validator factory used to create the general configuration validator used when packaging the package.</param>
        /// <param name="groupAliasesConfigurationValidatorFactory">The group aliases configuration validator factory used to create the group aliases configuration validator used when packaging the package.</param>
        /// <param name="configurationValidatorFactory">The configuration validator factory which will construct the underlying configuration validator.</param>
        /// <param name="moduleConfigurationDependencyPolicy">The policy that determines dependencies between modules within a configuration which is used by the management tool to determine inter-module validation dependencies.</param>
        /// <param name="generalConfigurationPolicy">The policy that determines the set of possible values for the General configuration which is used by the management tool to constrain input from administrators.</param>
        /// <param name="ucmaConfigurationPolicy">The policy that determines the set of possible values for the UCMA configuration which is used by the management tool to constrain input from administrators.</param>
        /// <param name="groupAliasesConfigurationPolicy">The policy that determines the set of possible values for the group aliases configuration which is used by the management tool to constrain input from administrators.</param>
        public ConfigurationValidatorPackageFactory(
            ILicenseDataValidatorFactory licenseDataValidatorFactory,
            IServerSslCertificateValidatorFactory serverSslCertificateValidatorFactory,
            ITokenSigningCertificateValidatorFactory tokenSigningCertificateValidatorFactory,
            IUcmaConfigurationValidatorFactory ucmaConfigurationValidatorFactory,
            IGeneralConfigurationValidatorFactory generalConfigurationValidatorFactory,
            IGroupAliasesConfigurationValidatorFactory groupAliasesConfigurationValidatorFactory,
            IConfigurationValidatorFactory configurationValidatorFactory,
            IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy,
            IGeneralConfigurationPolicy generalConfigurationPolicy,
            IUcmaConfigurationPolicy ucmaConfigurationPolicy,
            IGroupAliasesConfigurationPolicy groupAliasesConfigurationPolicy)
        {
            // All eleven collaborators are required, so a missing one fails at construction rather
            // than part way through building a package.
            AssertionHelper.NotNull(licenseDataValidatorFactory, nameof(licenseDataValidatorFactory));
            AssertionHelper.NotNull(serverSslCertificateValidatorFactory, nameof(serverSslCertificateValidatorFactory));
            AssertionHelper.NotNull(tokenSigningCertificateValidatorFactory, nameof(tokenSigningCertificateValidatorFactory));
            AssertionHelper.NotNull(ucmaConfigurationValidatorFactory, nameof(ucmaConfigurationValidatorFactory));
            AssertionHelper.NotNull(generalConfigurationValidatorFactory, nameof(generalConfigurationValidatorFactory));
            AssertionHelper.NotNull(groupAliasesConfigurationValidatorFactory, nameof(groupAliasesConfigurationValidatorFactory));
            AssertionHelper.NotNull(configurationValidatorFactory, nameof(configurationValidatorFactory));
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(generalConfigurationPolicy, nameof(generalConfigurationPolicy));
            AssertionHelper.NotNull(ucmaConfigurationPolicy, nameof(ucmaConfigurationPolicy));
            AssertionHelper.NotNull(groupAliasesConfigurationPolicy, nameof(groupAliasesConfigurationPolicy));
            this.licenseDataValidatorFactory = licenseDataValidatorFactory;
            this.serverSslCertificateValidatorFactory = serverSslCertificateValidatorFactory;
            this.tokenSigningCertificateValidatorFactory = tokenSigningCertificateValidatorFactory;
            this.ucmaConfigurationValidatorFactory = ucmaConfigurationValidatorFactory;
            this.generalConfigurationValidatorFactory = generalConfigurationValidatorFactory;
            this.groupAliasesConfigurationValidatorFactory = groupAliasesConfigurationValidatorFactory;
            this.configurationValidatorFactory = configurationValidatorFactory;
            // The three policies below are shared by every package. Only the configuration passed
            // to CreateConfigurationValidatorPackage varies between calls.
            this.moduleConfigurationDependencyPolicy = moduleConfigurationDependencyPolicy;
            this.generalConfigurationPolicy = generalConfigurationPolicy;
            this.ucmaConfigurationPolicy = ucmaConfigurationPolicy;
            this.groupAliasesConfigurationPolicy = groupAliasesConfigurationPolicy;
        }

        /// <inheritdoc />
        public ConfigurationValidatorPackage CreateConfigurationValidatorPackage(IReadOnlyConfiguration configuration)
        {
            // The configuration must not be null. Its UcmaAdaptor, General and GroupAliases
            // sections are read below without checks, so they are assumed to be present.
            AssertionHelper.NotNull(configuration, nameof(configuration));
            // The licence, SSL certificate and token signing validators do not depend on the
            // configuration. They are still created fresh for each package.
            var licensesValidator = licenseDataValidatorFactory.CreateLicenseDataValidator(moduleConfigurationDependencyPolicy.LicensesValidationRules);
            var serverSslCertificateValidator = serverSslCertificateValidatorFactory.CreateServerSslCertificateValidator();
            var tokenSigningCertificateValidator = tokenSigningCertificateValidatorFactory.CreateTokenSigningCertificateValidator();
            // The UCMA validator is given the General section as well as its own section, so its
            // rules can depend on general settings.
            var ucmaConfigurationValidator = ucmaConfigurationValidatorFactory.CreateUcmaConfigurationValidator(
                moduleConfigurationDependencyPolicy,
                ucmaConfigurationPolicy,
                configuration.UcmaAdaptor,
                generalConfigurationPolicy,
                configuration.General);
            // Only the modalities the administrator may configure are passed, not the whole
            // General section.
            var generalConfigurationValidator = generalConfigurationValidatorFactory.CreateGeneralConfigurationValidator(
                moduleConfigurationDependencyPolicy,
                configuration.General.AdminConfigurableModalities);
            var groupAliasesConfigurationValidator = groupAliasesConfigurationValidatorFactory.CreateGroupAliasesConfigurationValidator(
                groupAliasesConfigurationPolicy,
                generalConfigurationPolicy,
                moduleConfigurationDependencyPolicy,
                configuration.GroupAliases,
                configuration.General);
            // The UCMA, general and group aliases validators are built first because the combined
            // configuration validator needs them. The UCMA and general instances are also kept in
            // the package, so the package and the combined validator share the same objects.
            var configurationValidator = configurationValidatorFactory.CreateConfigurationValidator(
                ucmaConfigurationValidator,
                generalConfigurationValidator,
                groupAliasesConfigurationValidator);

            // The group aliases validator goes only into the combined validator and is not exposed
            // on its own in the package.
            return new ConfigurationValidatorPackage(
                licensesValidator,
                serverSslCertificateValidator,
                tokenSigningCertificateValidator,
                ucmaConfigurationValidator,
                generalConfigurationValidator,
                configurationValidator);
        }

        private readonly ILicenseDataValidatorFactory licenseDataValidatorFactory;
        private readonly IServerSslCertificateValidatorFactory serverSslCertificateValidatorFactory;
        private readonly ITokenSigningCertificateValidatorFactory tokenSigningCertificateValidatorFactory;
        private readonly IUcmaConfigurationValidatorFactory ucmaConfigurationValidatorFactory;
        private readonly IGeneralConfigurationValidatorFactory generalConfigurationValidatorFactory;
        private readonly IGroupAliasesConfigurationValidatorFactory groupAliasesConfigurationValidatorFactory;
        private readonly IConfigurationValidatorFactory configurationValidatorFactory;
        private readonly IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy;
        private readonly IGeneralConfigurationPolicy generalConfigurationPolicy;
        private readonly IUcmaConfigurationPolicy ucmaConfigurationPolicy;
        private readonly IGroupAliasesConfigurationPolicy groupAliasesConfigurationPolicy;
    }
}
