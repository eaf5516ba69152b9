using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace CaldaVex.Core.Common.Runtime
{
    /// <summary>
    /// Tells exceptions that a program cannot recover from apart from those that it may log and handle.
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// Determines whether an exception is critical, i.e. must be left to propagate rather than be handled.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>True when <paramref name="exception"/> (or an exception it wraps) is critical.</returns>
        public static bool IsCriticalException(this Exception exception)
        {
            AssertionHelper.NotNull(exception, nameof(exception));

            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current is OutOfMemoryException
                    || current is StackOverflowException
                    || current is ThreadAbortException
                    || current is AccessViolationException
                    || current is SEHException
                    || current is AppDomainUnloadedException
                    || current is BadImageFormatException
                    || current is InvalidProgramException)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
