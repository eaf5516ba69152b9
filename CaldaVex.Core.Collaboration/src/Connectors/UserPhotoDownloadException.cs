using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors
{
   /// <summary>
   /// The exception that is thrown when an error occurs during the download of
   /// a user's photo.
   /// </summary>
   [Serializable]
   public sealed class UserPhotoDownloadException : Exception
   {
      /// <summary>
      /// This key holds the failure reason in the exception's Data dictionary.
      /// </summary>
      private const string PropertyKey_FailureReason = "FailureReason";

      /// <summary>
      /// Convenience overload without an inner exception; it forwards null.
      /// </summary>
      public UserPhotoDownloadException([CanBeNull] string message,
                                        UserPhotoDownloadFailureReason failureReason)
         : this(message, null, failureReason)
      {
      }

      public UserPhotoDownloadException([CanBeNull] string message,
                                        [CanBeNull] Exception innerException,
                                        UserPhotoDownloadFailureReason failureReason)
         : base(message, innerException)
      {
         FailureReason = failureReason;

         // The reason is also placed in Data so that handlers reading only Data can see it. It is
         // not written to the serialization stream, since GetObjectData is not overridden.
         Data.Add(PropertyKey_FailureReason, failureReason);
      }

      private UserPhotoDownloadException(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
      }

      /// <summary>
      /// Gets the type of failure that occurred for the user's photo download.
      /// </summary>
      public UserPhotoDownloadFailureReason FailureReason { get; }
   }
}
