using System;

namespace CaldaVex.Core.Common.Logging
{
    /// <summary>
    /// Marks a class whose method entries and exits are to be logged by an aspect weaver. This build
    /// runs no weaver, so the mark has no effect at run time; the marked classes log through
    /// <see cref="Logger"/> themselves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true)]
    public sealed class LogEntryExitAspectAttribute : Attribute
    {
    }
}
