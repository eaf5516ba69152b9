using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Provides an exception to be thrown when retrieving information about
    /// the specified IM items was not possible. If retrieval was not possible
    /// due to autodiscovery failure <see cref="IsAutodiscoveryError"/> will be set to
    /// <code>true</code>; otherwise it will be set to <code>false</code>.
    /// </summary>
    [Serializable]
    public sealed class GetIMItemListException : Exception
    {
        /// <summary>
        /// Indicates whether the error is a result of a failed autodiscovery.
        /// </summary>
        public bool IsAutodiscoveryError { get; }

        /// <summary>
        /// Initializes an instance of <see cref="GetIMItemListException"/>
        /// with the specified message, inner exception and an indication
        /// whether the retrieval error is a result of an autodiscovery failure.
        /// </summary>
        /// <param name="message">
        /// A message describing the exception.
        /// </param>
        /// <param name="innerException">
        /// The inner exception responsible for the failure.
        /// </param>
        /// <param name="autodiscoveryError">
        /// True if the error is due to autodiscovery failure; false otherwise.
        /// </param>
        public GetIMItemListException(string message,
                                      Exception innerException,
                                      bool autodiscoveryError) : base(message, innerException)
        {
            // This flag lets callers tell an autodiscovery failure apart from other retrieval
            // errors.
            IsAutodiscoveryError = autodiscoveryError;
        }

        /// <summary>
        /// Initializes an instance of <see cref="GetIMItemListException"/>
        /// from serialized data.
        /// </summary>
        /// <param name="info">
        /// The serialization info.
        /// </param>
        /// <param name="context">
        /// The serialization context.
        /// </param>
        private GetIMItemListException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            IsAutodiscoveryError = info.GetBoolean("IsAutodiscoveryError");
        }

        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call runs first and fails on a null info, so the assertion after it adds no
            // further guard against null.
            base.GetObjectData(info, context);
            AssertionHelper.NotNull(info, nameof(info));

            // The flag is written under this key; any deserialization that restores it has to read
            // the same name.
            info.AddValue("IsAutodiscoveryError", IsAutodiscoveryError);
        }
    }
}
