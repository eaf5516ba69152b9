using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// A <see cref="ConcurrentFlag"/> that marks its owner as disposed: the first <see cref="ConcurrentFlag.TrySet"/>
    /// wins, and from then on <see cref="AssertNotDisposed(string)"/> throws.
    /// </summary>
    public sealed class DisposalFlag : ConcurrentFlag
    {
        private readonly string objectName;

        /// <summary>
        /// Constructs a new <see cref="DisposalFlag"/> for the named owner.
        /// </summary>
        /// <param name="objectName">The name of the owner, given to <see cref="ObjectDisposedException"/>.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="objectName"/> is null.</exception>
        public DisposalFlag(string objectName)
        {
            AssertionHelper.NotNull(objectName, nameof(objectName));

            this.objectName = objectName;
        }

        /// <summary>
        /// Throws if the flag has been set.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Thrown if the owner has been disposed.</exception>
        public void AssertNotDisposed()
        {
            if (IsSet)
            {
                throw new ObjectDisposedException(objectName);
            }
        }

        /// <summary>
        /// Throws with the given message if the flag has been set.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <exception cref="ObjectDisposedException">Thrown if the owner has been disposed.</exception>
        public void AssertNotDisposed(string message)
        {
            if (IsSet)
            {
                throw new ObjectDisposedException(objectName, message);
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Disposal Flag: Object='{objectName}', Is Set='{IsSet}']";
        }
    }
}
