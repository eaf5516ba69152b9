using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.ManagementTool
{
    /// <summary>
    /// Represents an exception thrown by the <i>CaldaVex Management Console</i> utility.
    /// </summary>
    /// <remarks>
    /// This exception represents an error while using the <i>CaldaVex Management Console</i> utility.
    /// </remarks>
    [Serializable]
    public abstract class ManagementToolException : Exception
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="ManagementToolException"/> instance.
        /// </summary>
        protected ManagementToolException()
        {
            // Do nothing.
        }

        /// <summary>
        /// Initializes a new <see cref="ManagementToolException"/> instance.
        /// </summary>
        /// <param name="message">
        /// The message describing the error.
        /// </param>
        protected ManagementToolException(String message) :
            base(message)
        {
            /* Nothing to do. */
        }

        /// <summary>
        /// Initializes a new <see cref="ManagementToolException"/> instance.
        /// </summary>
        /// <param name="message">
        /// The message describing the error.
        /// </param>
        /// <param name="exception">
        /// The inner exception that caused this exception.
        /// </param>
        protected ManagementToolException(String message, Exception exception) :
            base(message, exception)
        {
            /* Nothing to do. */
        }

        /// <summary>
        /// Initializes a new <see cref="ManagementToolException"/> instance with serialized data.
        /// </summary>
        /// <param name="info">
        /// The serialization info.
        /// </param>
        /// <param name="context">
        /// The serialization context.
        /// </param>
        protected ManagementToolException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            /* Nothing to do. */
        }
        #endregion
    }
}
