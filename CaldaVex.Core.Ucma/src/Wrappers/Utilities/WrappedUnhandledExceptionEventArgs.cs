using System;

namespace CaldaVex.Core.Ucma.Wrappers.Utilities
{
    /// <summary>
    /// Represents the exception handler to invoke on an unhandled exception.
    /// </summary>
    /// <param name="exception">The exception that is currently unhandled.</param>
    /// <returns>True if the application should continue executing, otherwise False.</returns>
    public delegate bool WrappedUnhandledExceptionHandler(Exception exception);
}
