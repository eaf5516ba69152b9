using System.IO;

namespace CaldaVex.Core.Tests.ManagementTool
{
    /// <summary>
    /// The host configuration templates the management tool fills (its Templates folder), cut down to the
    /// elements the host configuration writer sets.
    /// </summary>
    internal static class HostConfigurationTemplates
    {
        public const string AppConfig =
            "<configuration><appSettings><add key=\"configuration.version\" value=\"\"/>" +
            "<add key=\"connector.groupaliases.enabled\" value=\"\"/><add key=\"connector.ucma.activedirectory.autodiscover\" value=\"\"/>" +
            "<add key=\"connector.ucma.activedirectory.defaultdomain\" value=\"\"/><add key=\"connector.ucma.activedirectory.forestname\" value=\"\"/>" +
            "<add key=\"connector.ucma.activedirectory.groupmembership.enabled\" value=\"\"/>" +
            "<add key=\"connector.ucma.activedirectory.groupmembership.name\" value=\"\"/><add key=\"connector.ucma.activedirectory.namingcontext\" value=\"\"/>" +
            "<add key=\"connector.ucma.activedirectory.port\" value=\"\"/><add key=\"connector.ucma.activedirectory.searchfilter\" value=\"\"/>" +
            "<add key=\"connector.ucma.activedirectory.servername\" value=\"\"/><add key=\"connector.ucma.activedirectory.timeoutseconds\" value=\"\"/>" +
            "<add key=\"connector.ucma.activedirectory.usedefaultnamingcontext\" value=\"\"/>" +
            "<add key=\"connector.ucma.autoprovisioning.applicationid\" value=\"\"/><add key=\"connector.ucma.autoprovisioning.enabled\" value=\"\"/>" +
            "<add key=\"connector.ucma.certificatethumbprint\" value=\"\"/><add key=\"connector.ucma.conversationhistory.loadingenabled\" value=\"\"/>" +
            "<add key=\"connector.ucma.conversationhistory.savingenabled\" value=\"\"/><add key=\"connector.ucma.custompreferencesrepository\" value=\"\"/>" +
            "<add key=\"connector.ucma.exchange.autodiscovery.enabled\" value=\"\"/><add key=\"connector.ucma.exchange.autodiscovery.urls\" value=\"\"/>" +
            "<add key=\"connector.ucma.exchange.autodiscovery.usedefaulturls\" value=\"\"/><add key=\"connector.ucma.exchange.ewsurl\" value=\"\"/>" +
            "<add key=\"connector.ucma.groupchat.autoprovision\" value=\"\"/><add key=\"connector.ucma.groupchat.lookupserveraddress\" value=\"\"/>" +
            "<add key=\"connector.ucma.groupchat.pooladdresses\" value=\"\"/><add key=\"connector.ucma.groupchat.usemultiplepools\" value=\"\"/>" +
            "<add key=\"connector.ucma.listenport\" value=\"\"/><add key=\"connector.ucma.localpreferencesrepository\" value=\"\"/>" +
            "<add key=\"connector.ucma.localserverhostname\" value=\"\"/><add key=\"connector.ucma.platform.security.disabled\" value=\"\"/>" +
            "<add key=\"connector.ucma.platform.sipauthenticationprotocol\" value=\"\"/><add key=\"connector.ucma.platform.useuntrustedconnection\" value=\"\"/>" +
            "<add key=\"connector.ucma.privatefiletransfercache\" value=\"\"/><add key=\"connector.ucma.servername\" value=\"\"/>" +
            "<add key=\"connector.ucma.serverport\" value=\"\"/><add key=\"connector.ucma.serverversion\" value=\"\"/>" +
            "<add key=\"connector.ucma.session.awaytimeout\" value=\"\"/><add key=\"connector.ucma.session.declineincomingconversationswhileaway\" value=\"\"/>" +
            "<add key=\"connector.ucma.session.idletimeout\" value=\"\"/><add key=\"foundationapi.authentication.encryptionkey\" value=\"\"/>" +
            "<add key=\"foundationapi.service.authenticationmode\" value=\"\"/><add key=\"foundationapi.service.port\" value=\"\"/>" +
            "<add key=\"foundationapi.service.searchchannels.timeoutseconds\" value=\"\"/><add key=\"foundationapi.service.security.disabled\" value=\"\"/>" +
            "<add key=\"foundationapi.superuser\" value=\"\"/><add key=\"global.filetransfer.download.maxconcurrent\" value=\"\"/>" +
            "<add key=\"global.filetransfer.upload.maxconcurrent\" value=\"\"/><add key=\"global.filetransfer.upload.maxsize.kb\" value=\"\"/>" +
            "<add key=\"global.license.token\" value=\"\"/><add key=\"global.logging.filelocation\" value=\"\"/><add key=\"global.logging.level\" value=\"\"/>" +
            "<add key=\"global.message.composingstateenabled\" value=\"\"/><add key=\"global.message.maxlength\" value=\"\"/>" +
            "<add key=\"global.optionalmodalities\" value=\"\"/><add key=\"global.service.addins.enabled\" value=\"\"/>" +
            "<add key=\"global.service.addins.urlrewriterules\" value=\"\"/><add key=\"global.service.iceservers\" value=\"\"/>" +
            "<add key=\"global.service.modules\" value=\"\"/><add key=\"global.service.serviceinfo.port\" value=\"\"/>" +
            "<add key=\"global.setuserphoto.enabled\" value=\"\"/><add key=\"global.story.maxlength\" value=\"\"/>" +
            "<add key=\"global.supportedmodalities\" value=\"\"/><add key=\"mobile.apns.certificaterevocationcheckdisabled\" value=\"\"/>" +
            "<add key=\"mobile.apns.certificatethumbprint\" value=\"\"/><add key=\"mobile.apns.disabled\" value=\"\"/>" +
            "<add key=\"mobile.apns.hostname\" value=\"\"/><add key=\"mobile.apns.port\" value=\"\"/>" +
            "<add key=\"mobile.authentication.certificatethumbprint\" value=\"\"/><add key=\"mobile.fcm.url\" value=\"\"/><add key=\"mobile.hostname\" value=\"\"/>" +
            "<add key=\"mobile.identificationservice.certificatethumbprint\" value=\"\"/><add key=\"mobile.identificationservice.port\" value=\"\"/>" +
            "<add key=\"mobile.identificationservice.security.disabled\" value=\"\"/><add key=\"mobile.platforms\" value=\"\"/>" +
            "<add key=\"mobile.policies.copypastedisabled\" value=\"\"/><add key=\"mobile.policies.notificationconversationinformationdisabled\" value=\"\"/>" +
            "<add key=\"mobile.policies.notificationmessagepreviewdisabled\" value=\"\"/><add key=\"mobile.pooling.enabled\" value=\"\"/>" +
            "<add key=\"mobile.proxy.externalfiledownloadservicebaseurl\" value=\"\"/><add key=\"mobile.proxy.sessionservicebaseurl\" value=\"\"/>" +
            "<add key=\"mobile.sessionexpiration.enabled\" value=\"\"/><add key=\"mobile.sessionexpiration.timeoutintervalseconds\" value=\"\"/>" +
            "<add key=\"mobile.sessionservice.certificatethumbprint\" value=\"\"/><add key=\"mobile.sessionservice.longpollingenabled\" value=\"\"/>" +
            "<add key=\"mobile.sessionservice.overrideconfiguration\" value=\"\"/><add key=\"mobile.sessionservice.port\" value=\"\"/>" +
            "<add key=\"mobile.sessionservice.security.disabled\" value=\"\"/><add key=\"mobile.socketserver.certificatethumbprint\" value=\"\"/>" +
            "<add key=\"mobile.socketserver.port\" value=\"\"/><add key=\"mobile.socketserver.security.disabled\" value=\"\"/>" +
            "<add key=\"web.authentication.certificatethumbprint\" value=\"\"/><add key=\"web.authentication.httpheadername\" value=\"\"/>" +
            "<add key=\"web.authentication.mechanisms\" value=\"\"/><add key=\"web.authentication.mechanismselectionenabled\" value=\"\"/>" +
            "<add key=\"web.authentication.windowsprotocol\" value=\"\"/><add key=\"web.longpolling.sessiontimeoutseconds\" value=\"\"/>" +
            "<add key=\"web.redirecturl.authenticationfailure\" value=\"\"/><add key=\"web.redirecturl.logoff\" value=\"\"/>" +
            "<add key=\"web.service.basepath\" value=\"\"/><add key=\"web.service.certificatethumbprint\" value=\"\"/><add key=\"web.service.port\" value=\"\"/>" +
            "<add key=\"web.service.security.disabled\" value=\"\"/><add key=\"web.session.inactivitytimeoutseconds\" value=\"\"/>" +
            "</appSettings><connectionStrings><add name=\"GroupAliasesConnectionString\"/><add name=\"MobilePoolConnectionString\"/></connectionStrings>" +
            "<system.net><defaultProxy><proxy/></defaultProxy></system.net></configuration>";

        public const string LogConfig =
            "<loggingConfiguration><listeners><add name=\"Rolling FlatFile TraceListener\"/></listeners></loggingConfiguration>";

        public static readonly string WcfBindings =
            "<bindings><webHttpBinding>" +
            Binding("foundationCollaborationServiceBindingConfig") + Binding("foundationProvisioningServiceBindingConfig") +
            Binding("foundationAuthenticationAndTokenServiceBindingConfig") + Binding("mobileFileTransferServiceBindingConfig") +
            Binding("mobileHostIdentificationServiceBindingConfig") +
            "</webHttpBinding></bindings>";

        public const string WcfServices =
            "<services>" +
            "<service name=\"CaldaVex.Core.Host.Modules.FoundationApi.Services.Authentication.AuthenticationService\"/>" +
            "<service name=\"CaldaVex.Core.Host.Modules.FoundationApi.Services.Collaboration.CollaborationFoundationService\"/>" +
            "<service name=\"CaldaVex.Core.Host.Modules.FoundationApi.Services.Provisioning.ProvisioningFoundationService\"/>" +
            "<service name=\"CaldaVex.Core.Host.Modules.Mobile.Services.FileTransferWebService\"/>" +
            "<service name=\"CaldaVex.Core.Host.Modules.Mobile.Services.HostIdentificationService\"/>" +
            "</services>";

        public static readonly string WcfBehaviors =
            "<behaviors><serviceBehaviors>" +
            Behavior("httpsFoundationApiServiceBehavior") + Behavior("httpsMobileIdentificationServiceBehavior") + Behavior("httpsMobileSessionServiceBehavior") +
            "</serviceBehaviors></behaviors>";

        public static void AddTo(InMemoryConfigurationEnvironment environment)
        {
            environment.Files[Path.Combine("Templates", "app.config")] = AppConfig;
            environment.Files[Path.Combine("Templates", "log.config")] = LogConfig;
            environment.Files[Path.Combine("Templates", "wcfservices.config")] = WcfServices;
            environment.Files[Path.Combine("Templates", "wcfbindings.config")] = WcfBindings;
            environment.Files[Path.Combine("Templates", "wcfbehaviors.config")] = WcfBehaviors;
        }

        private const string BindingStart = "<binding name=\"";

        private static string Binding(string name) => BindingStart + name + "\"><security><transport/></security></binding>";

        private static string Behavior(string name) => "<behavior name=\"" + name + "\"><serviceCredentials><serviceCertificate/></serviceCredentials></behavior>";
    }
}
