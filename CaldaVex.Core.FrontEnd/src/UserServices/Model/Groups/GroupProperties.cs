/*
 * Flags for group properties. Each member is its own bit, so several can be joined with bitwise
 * OR. For example, Name | Topic is 8 + 128 = 136.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
    using System;

    [Flags]
    internal enum GroupProperties
    {
        None = 0,
        AddIn = 1,
        Description = 1 << 1,
        Domain = 1 << 2,
        Name = 1 << 3,
        IsAuditorium = 1 << 4,
        IsPresenter = 1 << 5,
        IsFileUploadEnabled = 1 << 6,
        Topic = 1 << 7,
        EnvironmentName = 1 << 8
    }
}
