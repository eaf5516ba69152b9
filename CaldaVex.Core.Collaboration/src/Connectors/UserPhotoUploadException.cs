using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors
{
   /// <summary>
   /// The exception that is thrown when an error occurs during the upload of a
   /// user's photo.
   /// </summary>
   [Serializable]
   public sealed class UserPhotoUploadException : Exception
   {
      /// <summary>
      /// This key holds the failure reason in the exception's Data dictionary.
      /// </summary>
      private const string PropertyKey_FailureReason = "FailureReason";

      /// <summary>
      /// Convenience overload without an inner exception; it forwards null.
      /// </summary>
      public UserPhotoUploadException([CanBeNull] string message,
                                      UserPhotoUploadFailureReason failureReason)
         : this(message, null, failureReason)
      {
      }

      public UserPhotoUploadException([CanBeNull] string message,
                                      [CanBeNull] Exception innerException,
                                      UserPhotoUploadFailureReason failureReason)
         : base(message, innerException)
      {
         FailureReason = failureReason;

         // The reason is stored in Data for handlers reading it generically. GetObjectData is not
         // overridden, so the reason does not go into serialized data.
         Data.Add(PropertyKey_FailureReason, failureReason);
      }

      private UserPhotoUploadException(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
      }

      /// <summary>
      /// Gets the type of failure that occurred with the user's photo upload.
      /// </summary>
      public UserPhotoUploadFailureReason FailureReason { get; }
   }
}
