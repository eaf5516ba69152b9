namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    using System;
    using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
    using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;

    /// <summary>
    /// Contract of <see cref="DeltaChangeListener"/>, as its callers use it.
    /// </summary>
    internal interface IDeltaChangeListener : IDisposable
    {
    }
}
