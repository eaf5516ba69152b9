namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
    using System;
    using System.Collections.Generic;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Presence;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// Contract of <see cref="UserInfoManager"/>, as its callers use it.
    /// </summary>
    internal interface IUserInfoManager : IDisposable
    {
        /// <inheritdoc />
        void GetUserInfo(IEnumerable<string> userIds);

        /// <inheritdoc />
        void Subscribe(IEnumerable<string> userIds);
    }
}
