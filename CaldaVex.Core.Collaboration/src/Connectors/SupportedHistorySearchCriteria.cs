using System;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines the set of supported history search criteria (in form of enum flags).
    /// </summary>
    [Flags]
    public enum SupportedHistorySearchCriteria
    {
        /// <summary>
        ///     No criteria.
        /// </summary>
        None = 0,

        /// <summary>
        ///     Any/all terms matching.
        /// </summary>
        AnyAll = 0x0001,

        /// <summary>
        ///     Case sensitive matching.
        /// </summary>
        Case = 0x0002,

        /// <summary>
        ///     Exact matching.
        /// </summary>
        Exact = 0x0004
    }
}
