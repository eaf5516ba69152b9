/*
 * Lets code branch on the kind of mobile device identifier (Android phone or tablet, Apple phone
 * or tablet, or generic) through a visitor. Accept returns whatever value type the caller chooses,
 * so the same dispatch can produce strings, flags or objects.
 */
using System;
using CaldaVex.Core.FrontEnd.Mobile.Device;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.Mobile
{
    public interface IMobileDeviceIdentifier : IDeviceIdentifier, IEquatable<IDeviceIdentifier>
    {
        T Accept<T>(IMobileDeviceIdentifierVisitor<T> mobileDeviceIdentifierVisitor);
    }
    
    /// <summary>
    /// The out modifier makes the visitor covariant, so a visitor that returns string can be passed
    /// where one returning object is expected.
    /// </summary>
    public interface IMobileDeviceIdentifierVisitor<out T>
    {
        T Visit(AndroidPhoneDeviceIdentifier androidPhoneDeviceIdentifier);
        T Visit(AndroidTabletDeviceIdentifier androidTabletDeviceIdentifier);
        T Visit(ApplePhoneDeviceIdentifier applePhoneDeviceIdentifier);
        T Visit(AppleTabletDeviceIdentifier appleTabletDeviceIdentifier);
        T Visit(GenericDeviceIdentifier genericDeviceIdentifier);
    }
}
