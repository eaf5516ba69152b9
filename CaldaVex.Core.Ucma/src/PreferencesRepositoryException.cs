using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Indicates that an error was encountered when using a <see cref="IPreferencesRepository"/>.
    /// </summary>
    [Serializable]
    internal sealed class PreferencesRepositoryException : ConnectorException
    {
        /// <summary>
        /// Creates an instance of a <see cref="PreferencesRepositoryException"/>.
        /// </summary>
        /// <param name="message">The technical message relating to this exception.</param>
        /// <param name="failureReason">The reason that caused this exception to be thrown.</param>
        public PreferencesRepositoryException(string message, PreferencesRepositoryFailureReason failureReason)
            : this(message, null, failureReason)
        {
            // All work is done in the three-argument constructor.
        }

        /// <summary>
        /// Creates an instance of a <see cref="PreferencesRepositoryException"/>.
        /// </summary>
        /// <param name="message">The technical message relating to this exception.</param>
        /// <param name="innerException">The inner exception that caused this exception to be thrown, or <c>null</c>
        /// if there is no inner exception.</param>
        /// <param name="failureReason">The reason that caused this exception to be thrown.</param>
        public PreferencesRepositoryException(
            string message,
            Exception innerException,
            PreferencesRepositoryFailureReason failureReason)
            : base(message, innerException)
        {
            // The reason is kept both as a typed property and in the exception's Data dictionary.
            // Data.Add throws if the key is already present, which does not happen here because
            // Data is new at construction.
            FailureReason = failureReason;
            // The "FailureReason" key is fixed, so handlers that only see Exception.Data can read
            // the reason without knowing this type.
            Data.Add("FailureReason", failureReason);
        }

        /// <summary>
        /// Creates an instance of a <see cref="PreferencesRepositoryException"/> from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private PreferencesRepositoryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the reason that caused this exception to be thrown.
        /// </summary>
        public PreferencesRepositoryFailureReason FailureReason { get; }
    }
}
