namespace CaldaVex.Core.FrontEnd.UserServices.Concierge
{
    using System.Diagnostics.CodeAnalysis;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

    /// <summary>
    /// <para>The <see cref="GenericDeviceLogOnConciergeStrategy" /> class is a concrete, non-shared implementation of an
    /// <see cref="ILogOnConciergeStrategy" />.
    /// This class is designed be used as a <see cref="LogOnConcierge" /> whenever a mobile client with a
    /// <see cref="GenericDeviceId" />
    /// attempts to log on. Any log on requests that do not have a <see cref="GenericDeviceId" /> will be rejected.</para>
    ///
    /// <para>This class exposes methods that allow queries for <see cref="IDeviceIdentifier" />s and determination of
    /// whether or not
    /// received <see cref="IDeviceId" />s can be handled.</para>
    /// </summary>
    public sealed class GenericDeviceLogOnConciergeStrategy : ILogOnConciergeStrategy
    {
        #region ILogOnConciergeStrategy Members

        /// <summary>
        /// Returns whether this log on concierge strategy can handle the given <paramref name="deviceId" />.
        /// </summary>
        /// <param name="deviceId">
        /// The <see cref="IDeviceId" /> to be determined whether it can be handled.
        /// </param>
        /// <returns>
        /// True if this log on concierge strategy can handle the given <paramref name="deviceId" />,
        /// otherwise false.
        /// </returns>
        public bool CanHandle(IDeviceId deviceId)
        {
            // A null device ID is rejected here rather than simply reported as not handled.
            AssertionHelper.NotNull(deviceId, nameof(deviceId));

            // Only GenericDeviceId and types derived from it are accepted; any other device ID
            // type is refused.
            return deviceId is GenericDeviceId;
        }

        /// <summary>
        /// <para>Retrieves the <see cref="IDeviceIdentifier" /> associated with the given <paramref name="deviceId" />
        /// . </para>
        /// <para>If the given <paramref name="deviceId" /> cannot be handled by this log on concierge,
        /// an exception may be thrown. </para>
        /// </summary>
        /// <param name="deviceId">
        /// The <see cref="IDeviceId" /> for which its associated <see cref="IDeviceIdentifier" /> is desired.
        /// </param>
        /// <returns>The <see cref="IDeviceIdentifier" /> associated with the given <paramref name="deviceId" />.</returns>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062: Validate arguments of public methods",
            Justification = "AssertionHelper.NotNull() is bypassed by AssertionHelper.OfType()")]
        public IDeviceIdentifier GetDeviceIdentifier(IDeviceId deviceId)
        {
            // OfType also rejects null, as the suppression above notes, so the cast below never
            // meets a null or a wrong type.
            AssertionHelper.OfType(deviceId, typeof(GenericDeviceId), nameof(deviceId));

            // Only the inner DeviceId value is carried into the identifier; nothing else from the
            // request is used.
            return new GenericDeviceIdentifier(((GenericDeviceId)deviceId).DeviceId);
        }

        #endregion
    }
}
