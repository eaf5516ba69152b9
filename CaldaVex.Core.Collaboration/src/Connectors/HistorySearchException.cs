/*
 * Adds a search failure reason to the connector exception's message and inner exception. The
 * reason is stored as a property and copied into Data. It is also written to SerializationInfo and
 * read back from it under one key, so it survives serialization.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   [Serializable]
   public sealed class HistorySearchException : ConnectorException
   {
      private const string PropertyKey_FailureReason = "FailureReason";

      public HistorySearchException([CanBeNull] string message, Exception innerException, SearchFailureReason failureReason)
         : base(message, innerException)
      {
         FailureReason = failureReason;

         Data.Add(PropertyKey_FailureReason, failureReason);
      }

      private HistorySearchException(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
         FailureReason = (SearchFailureReason)info.GetValue(PropertyKey_FailureReason, typeof(SearchFailureReason));
      }

      public SearchFailureReason FailureReason { get; }

      public override void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
      {
         // The base data is written first. The reason is then added under the same key that the
         // private constructor reads.
         base.GetObjectData(info, context);

         AssertionHelper.NotNull(info, nameof(info));

         info.AddValue(PropertyKey_FailureReason, FailureReason);
      }
   }
}
