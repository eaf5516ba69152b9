/*
 * Builds the loader and saver that the management tool uses for its configuration, both working on
 * the V194 model bundle. Loading reads existing files through a nested chain of version-specific
 * readers and upgraders that ends at V194. Defaults come from a separate V194 reader in default
 * mode pointed at a template file. Saving converts the model back to configuration entities and
 * hands them to a staging writer and a host writer. The two public methods are independent, keep
 * no static state, and build a fresh set of collaborators on every call.
 */
namespace CaldaVex.Core.ManagementTool.Persistence
{
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.ManagementTool.Model;
    using PreV26 = CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26;
    using V162 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V162;
    using V163 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V163;
    using V164 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164;
    using V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167;
    using V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169;
    using V171 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V171;
    using V172 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V172;
    using V173 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V173;
    using V174 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V174;
    using V177 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V177;
    using V181 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V181;
    using V187 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V187;
    using V188 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V188;
    using V192 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V192;
    using V193 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V193;
    using V194 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194;
    using V26 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V26;
    using V27 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27;
    using V29 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V29;
    using V30 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V30;
    using V31 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V31;
    using V36 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V36;
    using V37 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V37;
    using V39 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V39;
    using V213 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V213;
    using V214 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V214;
    using V215 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V215;
    using System.IO;

    /// <summary>
    /// A stateless factory: it has no fields, so every call returns objects that share nothing with
    /// those from earlier calls.
    /// </summary>
    internal static class ConfigurationLoaderSaverFactory
    {
        /// <summary>
        /// The result is a ConfigurationLoader for the V194 bundle, built from three inputs: the
        /// head of the upgrade chain for files already on disk, a default provider backed by the
        /// template reader, and a converter from configuration entities to model entities. The
        /// certificate manager reaches only that converter, and the message display service reaches
        /// only the loader itself.
        /// </summary>
        public static Model.IConfigurationLoader CreateConfigurationLoader(string hostInstallationDirectoryPath, Model.ICertificateManager certificateManager, IMessageDisplayService messageDisplayService)
        {
            // All three arguments are checked before any reader, provider or environment is
            // constructed, so nothing is built for a call with a missing argument.
            AssertionHelper.NotNull(hostInstallationDirectoryPath, nameof(hostInstallationDirectoryPath));
            AssertionHelper.NotNull(certificateManager, nameof(certificateManager));
            AssertionHelper.NotNull(messageDisplayService, nameof(messageDisplayService));

            // This one environment instance is handed to both the default provider and the loader,
            // so within a single loader both sides see the same environment.
            var configurationEnvironment = new ConfigurationEnvironment(new FileUtilities());

            // The default reader runs in Default mode against the template rather than the
            // installation, so the defaults do not depend on what is already installed.
            var defaultConfigurationReader = CreateDefaultConfigurationReader();
            // This one provider feeds both the loader and the entity-to-model converter, so
            // defaults applied during loading and during conversion come from the same source.
            var defaultConfigurationProvider = new DefaultConfigurationProvider<V194.Model.ConfigurationBundle>(defaultConfigurationReader, configurationEnvironment);

            // The existing-file reader is given the installation directory. Inside the chain, only
            // the pre-v2.6 reader at its innermost end uses that directory.
            var existingConfigurationReader = CreateExistingConfigurationReader(hostInstallationDirectoryPath);

            // The provider appears twice in this call, once as the loader's default source and
            // once inside the converter, so replacing it in one place only would let the two
            // disagree.
            var configurationLoader = new ConfigurationLoader<V194.Model.ConfigurationBundle>(existingConfigurationReader, configurationEnvironment, defaultConfigurationProvider, new V194.ConfigurationEntityToModelEntityConverter(defaultConfigurationProvider, certificateManager), messageDisplayService);

            return configurationLoader;
        }

        /// <summary>
        /// Only the installation directory is needed here. Unlike the loader, the saver has no
        /// default provider, certificate manager or message display. Both writers and the saver are
        /// typed on the V194 bundle and module, matching the type the loader returns.
        /// </summary>
        public static Model.IConfigurationSaver CreateConfigurationSaver(string hostInstallationDirectoryPath)
        {
            AssertionHelper.NotNull(hostInstallationDirectoryPath, nameof(hostInstallationDirectoryPath));

            // The same file writer factory and base path normalizer are given to both writers, so
            // the two outputs are produced and their base paths normalized by identical instances.
            var fileWriterFactory = new V194.ConfigFileWriterFactory();
            var basePathNormalizer = new Host.Data.Configuration.Web.BasePathNormalizer();
            var stagingConfigurationWriter = new V194.StagingConfigurationWriter(fileWriterFactory, basePathNormalizer);

            // Besides the shared factory and normalizer, the host writer alone receives the
            // installation directory, a mobile module configuration resolver and the version
            // string "19.3". The staging writer gets none of these, so host-specific output
            // belongs here.
            var hostConfigurationWriter = new V194.HostConfigurationWriter(fileWriterFactory, new Host.Data.Configuration.Mobile.EffectiveMobileModuleConfigurationResolver(), hostInstallationDirectoryPath, "19.3", basePathNormalizer);

            // The enumerable lists the staging writer first and the host writer second. Any writer
            // added for another output has to be included here, or the saver never sees it.
            var configurationWriters = EnumerableUtilities.CreateEnumerable<IConfigurationWriter<V194.Model.ConfigurationBundle, V194.Model.Module>>(stagingConfigurationWriter, hostConfigurationWriter);

            // The saver gets its own new ConfigurationEnvironment, separate from the one a loader
            // built by this class uses.
            var configurationSaver = new ConfigurationSaver<V194.Model.ConfigurationBundle, V194.Model.Module>(configurationWriters, new V194.ModelEntityToConfigurationEntityConverter(), new ConfigurationEnvironment(new FileUtilities()));

            return configurationSaver;
        }

        /// <summary>
        /// Builds the reader for configuration already on disk as a chain of wrappers. Each
        /// GetUpgradableReader call takes a label, the chain built so far, the reader for one
        /// version and that version's upgrader, and returns a new stage. The next call then wraps
        /// that stage. The returned object is the outermost stage, v19.3 -&gt; v19.4, whose output
        /// type is the V194 bundle. Each call must receive the previous stage's variable. Passing a
        /// plain version reader instead of the prior stage would cut off every older version below
        /// that point.
        /// </summary>
        private static IReader<IConfigurationEnvironment, V194.Model.ConfigurationBundle> CreateExistingConfigurationReader(string hostInstallationDirectory)
        {
            // The innermost reader is the only one constructed with the installation directory,
            // and the only one in the chain with no ConfigurationReadMode argument. Every later
            // reader is built with Existing mode.
            var configurationReaderPreV26 = new CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.ConfigurationReader(hostInstallationDirectory, new PreV26.ConfigFileReaderFactory());

            // V26 is written out in full here even though an alias exists. Both forms name the
            // same namespace, so this does not change which types are used.
            var configurationReaderV26 = new CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.ConfigurationReader(new CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV26 = new V26.ConfigurationUpgrader();

            // The first stage wraps the plain pre-v2.6 reader. Every later stage wraps the stage
            // before it, never a bare reader.
            var upgradableConfigurationReaderPreToV26 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration pre-v2.6 -> v2.6", configurationReaderPreV26, configurationReaderV26, configurationUpgraderV26);

            var configurationReaderV27 = new CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.ConfigurationReader(new CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV27 = new CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.ConfigurationUpgrader();

            // The argument is the v2.6 stage variable, not the v2.6 reader, which is what keeps
            // pre-v2.6 data reachable through this stage.
            var upgradableConfigurationReaderV26ToV27 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v2.6 -> v2.7", upgradableConfigurationReaderPreToV26, configurationReaderV27, configurationUpgraderV27);

            var configurationReaderV29 = new V29.ConfigurationReader(new V29.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV29 = new V29.ConfigurationUpgrader();

            var upgradableConfigurationReaderV27ToV29 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v2.7 -> v2.9", upgradableConfigurationReaderV26ToV27, configurationReaderV29, configurationUpgraderV29);

            var configurationReaderV213 = new V213.ConfigurationReader(new V213.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV213 = new V213.ConfigurationUpgrader();

            var upgradableConfigurationReaderV29ToV213 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v2.9 -> v2.13", upgradableConfigurationReaderV27ToV29, configurationReaderV213, configurationUpgraderV213);

            var configurationReaderV214 = new V214.ConfigurationReader(new V214.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV214 = new V214.ConfigurationUpgrader();

            var upgradableConfigurationReaderV213ToV214 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v2.13 -> v2.14", upgradableConfigurationReaderV29ToV213, configurationReaderV214, configurationUpgraderV214);

            var configurationReaderV215 = new V215.ConfigurationReader(new V215.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV215 = new V215.ConfigurationUpgrader();

            // The chain follows the order in the labels, not the numeric order of the alias names.
            // For example, v2.15 is followed by v3.0, although the aliases V215 and V30 would sort
            // the other way as numbers.
            var upgradableConfigurationReaderV214ToV215 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v2.14 -> v2.15", upgradableConfigurationReaderV213ToV214, configurationReaderV215, configurationUpgraderV215);

            var configurationReaderV30 = new V30.ConfigurationReader(new V30.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV30 = new V30.ConfigurationUpgrader();

            // This stage moves from the v2.x readers to the v3.x readers. The link is only the
            // variable passed as the previous stage, so it must remain the v2.14 -> v2.15 stage.
            var upgradableConfigurationReaderV215ToV30 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v2.15 -> v3.0", upgradableConfigurationReaderV214ToV215, configurationReaderV30, configurationUpgraderV30);

            var configurationReaderV31 = new V31.ConfigurationReader(new V31.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV31 = new V31.ConfigurationUpgrader();

            var upgradableConfigurationReaderV30ToV31 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v3.0 -> v3.1", upgradableConfigurationReaderV215ToV30, configurationReaderV31, configurationUpgraderV31);

            var configurationReaderV36 = new V36.ConfigurationReader(new V36.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV36 = new V36.ConfigurationUpgrader();

            var upgradableConfigurationReaderV31ToV36 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v3.1 -> v3.6", upgradableConfigurationReaderV30ToV31, configurationReaderV36, configurationUpgraderV36);

            var configurationReaderV37 = new V37.ConfigurationReader(new V37.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV37 = new V37.ConfigurationUpgrader();

            var upgradableConfigurationReaderV36ToV37 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v3.6 -> v3.7", upgradableConfigurationReaderV31ToV36, configurationReaderV37, configurationUpgraderV37);

            var configurationReaderV39 = new V39.ConfigurationReader(new V39.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV39 = new V39.ConfigurationUpgrader();

            var upgradableConfigurationReaderV37ToV39 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v3.7 -> v3.9", upgradableConfigurationReaderV36ToV37, configurationReaderV39, configurationUpgraderV39);

            // V310, V311 and V161 have no using alias, so their readers and upgraders are named by
            // full namespace. Using the bare names V310, V311 or V161 would not compile.
            var configurationReaderV310 = new CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.ConfigurationReader(new CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV310 = new CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.ConfigurationUpgrader();
            var upgradableConfigurationReaderV39ToV310 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v3.9 -> v3.10", upgradableConfigurationReaderV37ToV39, configurationReaderV310, configurationUpgraderV310);

            var configurationReaderV311 = new CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.ConfigurationReader(new CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV311 = new CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.ConfigurationUpgrader();
            var upgradableConfigurationReaderV310ToV311 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v3.10 -> v3.11", upgradableConfigurationReaderV39ToV310, configurationReaderV311, configurationUpgraderV311);

            var configurationReaderV161 = new CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.ConfigurationReader(new CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV161 = new CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.ConfigurationUpgrader();
            // This stage moves from v3.11 to v16.1. From here on, the aliases are declared again
            // and are used for the remaining steps.
            var upgradableConfigurationReaderV311ToV161 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v3.11 -> v16.1", upgradableConfigurationReaderV310ToV311, configurationReaderV161, configurationUpgraderV161);

            var configurationReaderV162 = new V162.ConfigurationReader(new V162.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV162 = new V162.ConfigurationUpgrader();
            var upgradableConfigurationReaderV161ToV162 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v16.1 -> v16.2", upgradableConfigurationReaderV311ToV161, configurationReaderV162, configurationUpgraderV162);

            var configurationReaderV163 = new V163.ConfigurationReader(new V163.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV163 = new V163.ConfigurationUpgrader();
            var upgradableConfigurationReaderV162ToV163 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v16.2 -> v16.3", upgradableConfigurationReaderV161ToV162, configurationReaderV163, configurationUpgraderV163);

            var configurationReaderV164 = new V164.ConfigurationReader(new V164.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV164 = new V164.ConfigurationUpgrader();
            var upgradableConfigurationReaderV163ToV164 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v16.3 -> v16.4", upgradableConfigurationReaderV162ToV163, configurationReaderV164, configurationUpgraderV164);

            var configurationReaderV167 = new V167.ConfigurationReader(new V167.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV167 = new V167.ConfigurationUpgrader();
            // Version steps are not always one apart: this stage goes from v16.4 directly to
            // v16.7, and the v16.7 -> v16.9 stage after it also skips a number. The label text is
            // only a description; the order comes from the arguments.
            var upgradableConfigurationReaderV164ToV167 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v16.4 -> v16.7", upgradableConfigurationReaderV163ToV164, configurationReaderV167, configurationUpgraderV167);

            var configurationReaderV169 = new V169.ConfigurationReader(new V169.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV169 = new V169.ConfigurationUpgrader();
            var upgradableConfigurationReaderV167ToV169 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v16.7 -> v16.9", upgradableConfigurationReaderV164ToV167, configurationReaderV169, configurationUpgraderV169);

            var configurationReaderV171 = new V171.ConfigurationReader(new V171.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV171 = new V171.ConfigurationUpgrader();
            var upgradableConfigurationReaderV169ToV171 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v16.9 -> v17.1", upgradableConfigurationReaderV167ToV169, configurationReaderV171, configurationUpgraderV171);

            var configurationReaderV172 = new V172.ConfigurationReader(new V172.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV172 = new V172.ConfigurationUpgrader();
            var upgradableConfigurationReaderV171ToV172 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v17.1 -> v17.2", upgradableConfigurationReaderV169ToV171, configurationReaderV172, configurationUpgraderV172);

            var configurationReaderV173 = new V173.ConfigurationReader(new V173.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV173 = new V173.ConfigurationUpgrader();
            var upgradableConfigurationReaderV172ToV173 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v17.2 -> v17.3", upgradableConfigurationReaderV171ToV172, configurationReaderV173, configurationUpgraderV173);

            var configurationReaderV174 = new V174.ConfigurationReader(new V174.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV174 = new V174.ConfigurationUpgrader();
            var upgradableConfigurationReaderV173ToV174 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v17.3 -> v17.4", upgradableConfigurationReaderV172ToV173, configurationReaderV174, configurationUpgraderV174);

            var configurationReaderV177 = new V177.ConfigurationReader(new V177.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV177 = new V177.ConfigurationUpgrader();
            var upgradableConfigurationReaderV174ToV177 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v17.4 -> v17.7", upgradableConfigurationReaderV173ToV174, configurationReaderV177, configurationUpgraderV177);

            var configurationReaderV181 = new V181.ConfigurationReader(new V181.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV181 = new V181.ConfigurationUpgrader();
            // This stage moves from the v17 readers to the v18 readers. As elsewhere, its
            // previous-stage argument must be the v17.4 -> v17.7 stage.
            var upgradableConfigurationReaderV177ToV181 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v17.7 -> v18.1", upgradableConfigurationReaderV174ToV177, configurationReaderV181, configurationUpgraderV181);

            var configurationReaderV187 = new V187.ConfigurationReader(new V187.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV187 = new V187.ConfigurationUpgrader();
            var upgradableConfigurationReaderV181ToV187 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v18.1 -> v18.7", upgradableConfigurationReaderV177ToV181, configurationReaderV187, configurationUpgraderV187);

            var configurationReaderV188 = new V188.ConfigurationReader(new V188.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV188 = new V188.ConfigurationUpgrader();
            var upgradableConfigurationReaderV187ToV188 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v18.7 -> v18.8", upgradableConfigurationReaderV181ToV187, configurationReaderV188, configurationUpgraderV188);

            var configurationReaderV192 = new V192.ConfigurationReader(new V192.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV192 = new V192.ConfigurationUpgrader();
            var upgradableConfigurationReaderV188ToV192 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v18.8 -> v19.2", upgradableConfigurationReaderV187ToV188, configurationReaderV192, configurationUpgraderV192);

            var configurationReaderV193 = new V193.ConfigurationReader(new V193.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV193 = new V193.ConfigurationUpgrader();
            var upgradableConfigurationReaderV192ToV193 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v19.2 -> v19.3", upgradableConfigurationReaderV188ToV192, configurationReaderV193, configurationUpgraderV193);

            var configurationReaderV194 = new V194.ConfigurationReader(new V194.ConfigFileReaderFactory(), ConfigurationReadMode.Existing);
            var configurationUpgraderV194 = new V194.ConfigurationUpgrader();
            // The newest stage pairs the V194 reader in Existing mode with the V194 upgrader. Its
            // output type matches the default reader and the generic argument of the loader.
            var upgradableConfigurationReaderV193ToV194 = UpgradableReaderFactory.GetUpgradableReader("Upgrade configuration v19.3 -> v19.4", upgradableConfigurationReaderV192ToV193, configurationReaderV194, configurationUpgraderV194);

            // Only the last stage is returned, and the earlier stages are reachable only through
            // it. A newer version needs another stage that wraps this one and must be returned in
            // its place. Otherwise its reader is built but never used.
            return upgradableConfigurationReaderV193ToV194;
        }

        /// <summary>
        /// Supplies the default configuration from a template using a single V194 reader, with no
        /// upgrade stages around it. The template is therefore read only in the V194 format.
        /// </summary>
        private static IReader<IConfigurationEnvironment, V194.Model.ConfigurationBundle> CreateDefaultConfigurationReader()
        {
            // The only reader here in Default mode, and the only one built with a path.
            // Path.Combine joins "Templates" and "staging.config" with the platform separator. The
            // result is a relative path, so the location actually read depends on how the reader
            // resolves it against the environment it is given.
            var configurationReader = new V194.ConfigurationReader(new V194.ConfigFileReaderFactory(), ConfigurationReadMode.Default, Path.Combine("Templates", "staging.config"));

            return configurationReader;
        }
    }
}
