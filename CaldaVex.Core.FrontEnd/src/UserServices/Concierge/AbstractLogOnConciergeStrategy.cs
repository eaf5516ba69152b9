namespace CaldaVex.Core.FrontEnd.UserServices.Concierge
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

    /// <summary>
    /// Abstract class that provides an implementation for the Can Handle methods of
    /// an <see cref="ILogOnConciergeStrategy" />. This is required as each
    /// subclass needs to provide a check when applying its <see cref="DeviceConnectionType" />
    /// and <see cref="ProductInformation.Platform" /> pair into a <see cref="IDeviceId" />.
    /// </summary>
    public abstract class AbstractLogOnConciergeStrategy : ILogOnConciergeStrategy
    {
        #region ILogOnConciergeStrategy Members

        /// <summary>
        /// Reports whether or not this log on concierge strategy can handle log on requests using
        /// the device ID created from the given <paramref name="deviceId" />.
        /// </summary>
        /// <param name="deviceId">
        /// Device ID to be used to determine whether or not this log on concierge strategy can handle.
        /// </param>
        /// <returns>
        /// True if this log on concierge strategy can handle the given <paramref name="deviceId" />, otherwise false.
        /// </returns>
        public abstract bool CanHandle(IDeviceId deviceId);

        /// <summary>
        /// Retrieves the <see cref="IDeviceIdentifier" /> associated with the given <paramref name="deviceId" />.
        /// </summary>
        /// <param name="deviceId">Device ID for which the device identifier is desired.</param>
        /// <returns>The device identifier associated with the given <paramref name="deviceId" />.</returns>
        public abstract IDeviceIdentifier GetDeviceIdentifier(IDeviceId deviceId);

        /// <summary>
        /// Dispose this log on concierge strategy,
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Returns whether or not this concierge can process log on requests from the given information.
        /// </summary>
        /// <param name="logOnRequest"><see cref="LogOnRequest" /> describes which platform / device are being used.</param>
        /// <returns>True if the device ID of the log on request can be handled by this strategy, otherwise false.</returns>
        public virtual bool CanHandle(LogOnRequest logOnRequest)
        {
            // The null check comes first; the later null test in the return only has an effect if
            // AssertionHelper.NotNull does not throw.
            AssertionHelper.NotNull(logOnRequest, nameof(logOnRequest));
            // Routes to the abstract device-ID overload, so a subclass decides only on the device
            // ID and never sees the rest of the request.
            return logOnRequest != null && this.CanHandle(logOnRequest.DeviceId);
        }

        #endregion
    }
}
