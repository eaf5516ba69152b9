/*
 * Push token that supports equality comparison and dispatches to a visitor by its concrete kind.
 */
using System;
using CaldaVex.Core.FrontEnd.Mobile;

namespace CaldaVex.Core.FrontEnd.UserServices
{
    public interface IDevicePushToken : IEquatable<IDevicePushToken>
    {
        T Accept<T>(IMobileDevicePushTokenVisitor<T> mobileDevicePushTokenVisitor);
    }
}
