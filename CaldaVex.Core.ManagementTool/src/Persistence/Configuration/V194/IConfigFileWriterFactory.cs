/*
 * Builds one writer for each config kind from a stream: staging, app, logging, WCF behaviors, WCF
 * services and WCF bindings. All six return types extend the base writer contract, so each writer
 * is finished the same way, with SaveTo.
 */
using System.IO;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    internal interface IConfigFileWriterFactory
    {
        IStagingConfigFileWriter GetStagingConfigFileWriter(Stream fileStream);

        IAppConfigFileWriter GetAppConfigFileWriter(Stream fileStream);

        ILoggingConfigFileWriter GetLoggingConfigFileWriter(Stream fileStream);

        IWcfBehaviorsConfigFileWriter GetWcfBehaviorsConfigFileWriter(Stream fileStream);

        IWcfServicesConfigFileWriter GetWcfServicesConfigFileWriter(Stream fileStream);

        IWcfBindingsConfigFileWriter GetWcfBindingsConfigFileWriter(Stream fileStream);
    }
}
