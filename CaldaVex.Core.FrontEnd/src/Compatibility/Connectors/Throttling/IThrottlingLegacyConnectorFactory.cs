/*
 * Extends ILegacyConnectorFactory with two creators that take the same seven arguments as
 * CreateLegacyConnector and CreateCoupledConnector. They return IThrottlingConnector instead,
 * either alone or as the legacy half of a pair with an IShimmableConnector.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.UserServices;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling
{
    public interface IThrottlingLegacyConnectorFactory : ILegacyConnectorFactory
    {
        /// <summary>
        /// Counterpart of CreateLegacyConnector; its result's connector exposes the throttle policy
        /// setters.
        /// </summary>
        ConnectorCreationResult<IThrottlingConnector, TTransformationData> CreateThrottledConnector<TTransformationData>(
            ApplicationType applicationType,
            SupportedModalities supportedModalities,
            SupportedPreferences supportedPreferences,
            ClientDeviceType clientDeviceType,
            string applicationName,
            Func<IShimmableConnector, ConnectorCreationResult<IShimmableConnector, TTransformationData>> transformationFunc,
            IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy);

        /// <summary>
        /// Counterpart of CreateCoupledConnector. Only the legacy side's type changes, from
        /// IConnector to IThrottlingConnector; the callback and TTransformationData flow stay the
        /// same.
        /// </summary>
        ConnectorCreationResult<CoupledConnector<IThrottlingConnector, IShimmableConnector>, TTransformationData>
        CreateCoupledThrottledConnector<TTransformationData>(
            ApplicationType applicationType,
            SupportedModalities supportedModalities,
            SupportedPreferences supportedPreferences,
            ClientDeviceType clientDeviceType,
            string applicationName,
            Func<IShimmableConnector, ConnectorCreationResult<IShimmableConnector, TTransformationData>> transformationFunc,
            IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy);
    }
}
