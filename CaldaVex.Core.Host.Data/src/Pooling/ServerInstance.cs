using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Host.Data.Pooling
{
    /// <summary>
    /// A class representing an instance of a Server in the database.
    /// </summary>
    public sealed class ServerInstance : IEquatable<ServerInstance>
    {
        #region Fields

        /// <summary>
        /// Backing field so the UTC coercion also applies to values set by Entity Framework on
        /// load.
        /// </summary>
        private DateTime lastCommunicationTime;

        #endregion

        /// <summary>
        /// The constructor of the <see cref="ServerInstance" /> class.
        /// </summary>
        /// <param name="instanceId">A unique id for the server instance.</param>
        /// <param name="machineName">A name for the machine running the server instance.</param>
        public ServerInstance(string instanceId, string machineName)
        {
            // Only null is rejected here, so an empty instance id or machine name passes this
            // check.
            AssertionHelper.NotNull(instanceId, "instanceId");
            AssertionHelper.NotNull(machineName, "machineName");

            this.InstanceId = instanceId;
            this.MachineName = machineName;
            // A new server instance always starts Active; State is the concurrency token for
            // updates.
            this.State = ServerInstanceState.Active;
        }

        /// <summary>
        /// The constructor of the <see cref="ServerInstance" /> class.
        /// </summary>
        private ServerInstance()
        {
        }

        #region Properties

        /// <summary>
        /// The id of this server instance.
        /// </summary>
        public string InstanceId { get; private set; }

        /// <summary>
        /// The name of the machine running this server instance.
        /// </summary>
        public string MachineName { get; private set; }

        /// <summary>
        /// The last time this server instance has communicated.
        /// </summary>
        public DateTime LastCommunicationTime
        {
            get { return this.lastCommunicationTime; }
            // Stored as UTC so last-communication times written by different machines compare
            // correctly.
            set { this.lastCommunicationTime = TimeUtilities.CoerceToUtc(value); }
        }

        /// <summary>
        /// The state the server instance is in.
        /// </summary>
        public ServerInstanceState State { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// <see cref="IEquatable{T}.Equals(T)" />
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as ServerInstance);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode()" />
        /// </summary>
        public override int GetHashCode()
        {
            // Hash and equality use only InstanceId, the table key, compared ordinally.
            return InstanceId.GetHashCode();
        }

        /// <summary>
        /// <see cref="IEquatable{T}.Equals(T)" />
        /// </summary>
        public bool Equals(ServerInstance other)
        {
            return other != null && InstanceId.Equals(other.InstanceId, StringComparison.Ordinal);
        }

        /// <summary>
        /// <see cref="Object.ToString()" />
        /// </summary>
        public override string ToString()
        {
            return string.Format("[ServerInstance: InstanceID='{0}', MachineName='{1}', LastCommunicationTime='{2}', State='{3}']",
                InstanceId,
                MachineName,
                LastCommunicationTime,
                State);
        }

        #endregion
    }
}
