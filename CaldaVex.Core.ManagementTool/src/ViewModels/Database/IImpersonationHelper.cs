/*
 * Runs a function under another user's credentials and returns its result; one overload also takes
 * a domain.
 */
using System;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    internal interface IImpersonationHelper
    {
        T RunAsUser<T>(
            string username,
            string password,
            Func<T> function);

        T RunAsUser<T>(
            string domain,
            string username,
            string password,
            Func<T> function);
    }
}
