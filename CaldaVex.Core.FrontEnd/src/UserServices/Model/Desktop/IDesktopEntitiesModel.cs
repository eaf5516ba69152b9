namespace CaldaVex.Core.FrontEnd.UserServices.Model.Desktop
{
    using System;

    /// <summary>
    /// Base for desktop models whose unsaved changes are tracked; DeltaChanged tells the owner that
    /// a save is due.
    /// </summary>
    internal interface IDesktopEntitiesModel
    {
        /// <summary>
        /// Occurs when desktop entities delta has changed.
        event EventHandler<EventArgs> DeltaChanged;
    }
}
