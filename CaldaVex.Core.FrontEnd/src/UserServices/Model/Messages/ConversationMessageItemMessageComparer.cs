using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// A comparer that compares the messages of <see cref="ConversationMessageItem"/> instances.
    /// </summary>
    internal sealed class ConversationMessageItemMessageComparer : IComparer<ConversationMessageItem>
    {
        /// <summary>
        /// A <see cref="IComparer{T}"/> which does the actual compare for the wrapped <see cref="IMessage"/> instances.
        /// </summary>
        private readonly IComparer<IMessage> innerComparer;

        /// <summary>
        /// Initialises a new instance of <see cref="ConversationMessageItemMessageComparer"/> with the specified parameters.
        /// </summary>
        /// <param name="innerComparer">A <see cref="IComparer{T}"/> which does the actual compare for the wrapped <see cref="IMessage"/> instances.</param>
        public ConversationMessageItemMessageComparer(IComparer<IMessage> innerComparer)
        {
            // validate
            AssertionHelper.NotNull(innerComparer, "innerComparer");

            this.innerComparer = innerComparer;
        }


        /// <summary>
        /// See <see cref="IComparer{T}.Compare"/> for more information.
        /// </summary>
        public int Compare(ConversationMessageItem x, ConversationMessageItem y)
        {
            // handle null arguments
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            // forward onto the inner comparer passing the item's messages we are comparing
            return this.innerComparer.Compare(x.Message, y.Message);
        }
    }
}
