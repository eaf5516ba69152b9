namespace CaldaVex.Core.FrontEnd.UserServices.Model.Profile
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Collaboration.Model.Preferences;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
    using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Favorites;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Contacts;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

    /// <summary>
    /// Contract of <see cref="ProfileManager"/>, as its callers use it.
    /// </summary>
    internal interface IProfileManager : IDisposable
    {
    }
}
