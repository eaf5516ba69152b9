using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Host.Data.Pooling
{
    /// <summary>
    /// A class representing a pooled session in the database.
    /// </summary>
    public sealed class Session : IEquatable<Session>
    {
        #region Fields

        /// <summary>
        /// Kept in a backing field so every assignment, including one made by Entity Framework when
        /// loading a row, passes through the UTC coercion in the setter.
        /// </summary>
        private DateTime startedAt;

        #endregion

        /// <summary>
        /// The constructor of the <see cref="Session"/> class.
        /// </summary>
        /// <param name="serverInstanceId">A id for the server instance the session has.</param>
        /// <param name="sessionId">A id for the session.</param>
        /// <param name="deviceId">The id of the device running the session.</param>
        public Session(string serverInstanceId, string sessionId, string deviceId)
        {
            // All three ids must be non-empty; the session id is the key and the other two are
            // required columns, so an empty value would only fail later at save time.
            AssertionHelper.NotNullOrEmpty(serverInstanceId, "serverInstanceId");
            AssertionHelper.NotNullOrEmpty(sessionId, "sessionId");
            AssertionHelper.NotNullOrEmpty(deviceId, "deviceId");

            this.ServerInstanceId = serverInstanceId;
            this.SessionId = sessionId;
            this.DeviceId = deviceId;
            // A new session always starts Active; State is also the concurrency token, so later
            // state changes are checked against the stored value.
            this.State = PooledSessionState.Active;
        }

        /// <summary>
        /// The constructor of the <see cref="Session" /> class.
        /// </summary>
        private Session()
        {
        }

        #region Properties

        /// <summary>
        /// The identifier of this specific session.
        /// </summary>
        public string SessionId { get; private set; }

        /// <summary>
        /// The identifier of the device this session is connected to.
        /// </summary>
        public string DeviceId { get; private set; }

        /// <summary>
        /// The time the session was started at.
        /// </summary>
        public DateTime StartedAt
        {
            get { return this.startedAt; }
            // Coerced to UTC on every set so values compare consistently across server instances
            // regardless of the Kind they were created with.
            set { this.startedAt = TimeUtilities.CoerceToUtc(value); }
        }

        /// <summary>
        /// The state of the session.
        /// </summary>
        public PooledSessionState State { get; set; }

        /// <summary>
        /// The identifier of the server instance running this session.
        /// </summary>
        public string ServerInstanceId { get; private set; }

        /// <summary>
        /// The identifier of the client's push channel notification handle.
        /// </summary>
        public string PushToken { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// <see cref="IEquatable{T}.Equals(T)" />
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as Session);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode()" />
        /// </summary>
        public override int GetHashCode()
        {
            // Hash and equality use only SessionId, matching the table key; two objects with the
            // same id but different state count as equal.
            return SessionId.GetHashCode();
        }

        /// <summary>
        /// <see cref="IEquatable{T}.Equals(T)" />
        /// </summary>
        public bool Equals(Session other)
        {
            // Ordinal comparison: ids differing only in case or culture are distinct sessions.
            return other != null && SessionId.Equals(other.SessionId, StringComparison.Ordinal);
        }

        /// <summary>
        /// <see cref="Object.ToString()" />
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Session: SessionId='{0}', DeviceId='{1}', StartedAt='{2}', State='{3}', ServerInstanceId='{4}', PushToken='{5}']",
                SessionId,
                DeviceId,
                StartedAt,
                State,
                ServerInstanceId,
                (PushToken ?? "<none>"));
        }

        #endregion
    }
}
