/*
 * Reports why joining a multiparty chat failed by adding a failure reason to the connector
 * exception. The reason is set as a property and added to Data. The serialization constructor and
 * GetObjectData read and write it under one shared key.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   /// <summary>
   /// An exception that represents a failure state involving joining a
   /// multiparty chat.
   /// </summary>
   [Serializable]
   public sealed class MultipartyChatJoinException : ConnectorException
   {
      private const string PropertyKey_FailureReason = "FailureReason";

      /// <summary>
      /// Unlike HistorySearchException, this constructor takes the failure reason before the inner
      /// exception.
      /// </summary>
      public MultipartyChatJoinException(string message, MultipartyChatJoinFailureReason failureReason, Exception innerException)
         : base(message, innerException)
      {
         FailureReason = failureReason;

         Data.Add(PropertyKey_FailureReason, failureReason);
      }

      private MultipartyChatJoinException(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
         // The reason is read with the key that GetObjectData writes, so renaming the key on only
         // one side would make GetValue fail to find it.
         FailureReason = (MultipartyChatJoinFailureReason)info.GetValue(PropertyKey_FailureReason, typeof(MultipartyChatJoinFailureReason));
      }

      public MultipartyChatJoinFailureReason FailureReason { get; }

      public override void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
      {
         base.GetObjectData(info, context);

         AssertionHelper.NotNull(info, nameof(info));

         info.AddValue(PropertyKey_FailureReason, FailureReason);
      }
   }
}
