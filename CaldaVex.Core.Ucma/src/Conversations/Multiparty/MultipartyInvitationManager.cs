/*
 * Turns a request to invite several users into one buffered invitation operation per distinct
 * user, returning one task per user ID. Each operation is built by the factory from the shared
 * conversation, message, attendance event provider and sent counter, then queued on the async
 * operation buffer, which supplies its task. Cancelling hands off to the buffer's CancelAll;
 * disposal sets a flag once, cancels everything, and makes later invite calls fail.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal sealed class MultipartyInvitationManager : IMultipartyInvitationManager, System.IDisposable
    {
        private readonly ICounter multipartyInvitationsSentCounter;
        /// <summary>
        /// Guards InviteUsersAsync after disposal and lets Dispose run its cancellation only the
        /// first time.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag( nameof( MultipartyInvitationManager ) );

        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
        private readonly IMultipartyInvitationAsyncOperationFactory asyncOperationFactory;

        public MultipartyInvitationManager( IMultipartyInvitationAsyncOperationFactory asyncOperationFactory,
                                            ISimpleAsyncOperationBuffer asyncOperationBuffer,
                                            ICounter multipartyInvitationsSentCounter )
        {
            AssertionHelper.NotNull( asyncOperationFactory, nameof( asyncOperationFactory ) );
            AssertionHelper.NotNull( asyncOperationBuffer, nameof( asyncOperationBuffer ) );
            AssertionHelper.NotNull( multipartyInvitationsSentCounter, nameof( multipartyInvitationsSentCounter ) );

            this.asyncOperationFactory = asyncOperationFactory;
            this.asyncOperationBuffer = asyncOperationBuffer;
            this.multipartyInvitationsSentCounter = multipartyInvitationsSentCounter;
        }

        public IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> InviteUsersAsync( IWrappedConversation conversation,
                                                                                                   IEnumerable<string> userIds,
                                                                                                   string message,
                                                                                                   IEventReceivalProvider<MultipartyChatParticipantAttendanceChangedData> participantAttendanceChangedEventReceivalProvider )
        {
            AssertionHelper.NotNull( conversation, nameof( conversation ) );
            AssertionHelper.NotNull( userIds, nameof( userIds ) );
            AssertionHelper.NotNull( message, nameof( message ) );
            AssertionHelper.NotNull( participantAttendanceChangedEventReceivalProvider,
                                     nameof( participantAttendanceChangedEventReceivalProvider ) );

            // Checked after argument validation, so null arguments are reported ahead of a
            // disposed state.
            this.disposalFlag.AssertNotDisposed( "Cannot invite users as this instance has been disposed." );

            // The dictionary compares keys ignoring case, so 'sip:A@x' and 'sip:a@x' count as one
            // user; the first spelling seen becomes the key and only it gets an operation.
            // Example: userIds ['a', 'A', 'b'] yields two entries, 'a' and 'b'.
            return userIds.Aggregate( new Dictionary<string, Task<MultipartyChatInvitationResult>>( System.StringComparer.OrdinalIgnoreCase ),
                                      ( aggregate, userId ) =>
                                      {
                                          if ( aggregate.ContainsKey( userId ) )
                                          {
                                              // Skip duplicates.
                                              return aggregate;
                                          }

                                          IAsyncOperation<MultipartyChatInvitationResult> asyncOperation =
                                              this.asyncOperationFactory.CreateMultipartyInvitationAsyncOperation( userId, message, conversation,
                                                                                                                   participantAttendanceChangedEventReceivalProvider,
                                                                                                                   this.multipartyInvitationsSentCounter );
                                          // The key is the user ID as passed, not normalized;
                                          // normalization happens later inside the operation, so
                                          // two spellings that differ beyond case still get
                                          // separate entries.
                                          aggregate.Add( userId, this.asyncOperationBuffer.EnqueueAsync( asyncOperation ) );
                                          return aggregate;
                                      } );
        }

        /// <summary>
        /// Cancels every operation held by the buffer that all of this manager's invitations share.
        /// </summary>
        public void CancelAllInvitations()
        {
            this.asyncOperationBuffer.CancelAll( true );
        }

        public void Dispose()
        {
            // TrySet fails once disposal has already happened, so repeated Dispose calls return
            // without cancelling again.
            if ( !this.disposalFlag.TrySet() )
            {
                return;
            }

            this.CancelAllInvitations();
        }
    }
}
