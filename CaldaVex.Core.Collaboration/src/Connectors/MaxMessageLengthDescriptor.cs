using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   /// <summary>
   /// Provides size boundaries for messages to belong to a chat.
   /// </summary>
   public sealed class MaxMessageLengthDescriptor
   {
      /// <summary>
      /// Instantiates a max message descriptor.
      /// </summary>
      /// <param name="maxFormattedLength">
      /// The maximum length of a fully formatted message, {message}, or
      /// {message and link}.
      /// </param>
      /// <param name="maxUnformattedLength">
      /// The maximum length of a message containing a link to extended content,
      /// but before the link has been appended. The link is appended at the
      /// time a message is being sent, and so, this length is the base size,
      /// excluding the relative id of a user.
      /// </param>
      public MaxMessageLengthDescriptor(int maxFormattedLength, int maxUnformattedLength)
      {
         // This ordering check runs before the range checks, so when unformatted is smaller the
         // caller gets this message. For example, (200, 100) fails here.
         if (maxUnformattedLength < maxFormattedLength)
         {
            throw new System.ArgumentOutOfRangeException(nameof(maxUnformattedLength), $"The max unformatted message length cannot be less than the max formatted message length.");
         }

         // A formatted length must be at least 1. For example, (0, 10) passes the check above and
         // is rejected here.
         AssertionHelper.InRange(1, int.MaxValue, maxFormattedLength, nameof(maxFormattedLength));
         // Unformatted must be from maxFormattedLength to int.MaxValue, so equal values such as
         // (500, 500) are allowed.
         AssertionHelper.InRange(maxFormattedLength, int.MaxValue, maxUnformattedLength, nameof(maxUnformattedLength));

         MaxFormattedLength = maxFormattedLength;
         MaxUnformattedLength = maxUnformattedLength;
      }

      /// <summary>
      /// The maximum length of a fully formatted message.
      /// </summary>
      public int MaxFormattedLength { get; }

      /// <summary>
      /// The maximum length of a message before any link has been appended.
      /// </summary>
      public int MaxUnformattedLength { get; }

      public override string ToString()
      {
         return "[Max Message Length Descriptor: Formatted Length='" + MaxFormattedLength + "', Unformatted Length='" + MaxUnformattedLength + "']";
      }
   }
}
