using System;
using System.Runtime.Serialization;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    ///     The <see cref="SessionInitializationException"/> class provides encapsulation of an error encounted when
    ///     trying to initialize a session via the <see cref="UserServicesProxyConnection.EstablishSessionAsync"/>
    ///     method.
    /// </summary>
    [Serializable]
    internal sealed class SessionInitializationException : UserServicesException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SessionInitializationException"/> class.
        /// </summary>
        /// <param name="message">The message describing the cause of this exception.</param>
        /// <param name="innerException">The inner exception that caused this exception.</param>
        /// <param name="sessionInitializationFailureReason">Gets the reason that session initialization failed.</param>
        public SessionInitializationException(
            string message,
            Exception innerException,
            SessionInitializationFailureReason sessionInitializationFailureReason)
            : base(message, innerException)
        {
            // The reason is also copied into Data, so logging that dumps Data shows it without
            // knowing this exception type.
            FailureReason = sessionInitializationFailureReason;
            Data["FailureReason"] = sessionInitializationFailureReason;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SessionInitializationException"/> class with serialized data.
        /// </summary>
        /// <param name="info">Holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">Contains contextual information about the source or destination.</param>
        private SessionInitializationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            FailureReason = (SessionInitializationFailureReason)info.GetValue("FailureReason", typeof(SessionInitializationFailureReason));
        }

        /// <summary>
        ///     Gets the reason that session initialization failed.
        /// </summary>
        public SessionInitializationFailureReason FailureReason { get; }

        /// <summary>
        ///     Serializes the instance of this class.
        /// </summary>
        /// <param name="info">Holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">Contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">
        ///     If the supplied info serialization info is null.
        /// </exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call runs before the null check. A null info therefore fails in the base
            // implementation first, and the assertion below only guards the AddValue call.
            base.GetObjectData(info, context);
            AssertionHelper.NotNull(info, "info");
            // The key "FailureReason" must match any deserializing constructor that reads it back.
            // Renaming it on one side alone loses the value after a round trip.
            info.AddValue("FailureReason", FailureReason);
        }
    }
}
