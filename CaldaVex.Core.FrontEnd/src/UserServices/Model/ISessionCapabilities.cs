namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;

    /// <summary>
    /// Represents an immutable collection of all the capabilities at the session level.
    public interface ISessionCapabilities : IDisposable
    {
        /// <summary>
        /// Returns the value of a capability flag for the session or its default value.
        /// If the capability flag doesn't exist it returns the default value provided.
        /// <param name="capability">The name of the capability using the format '{category}.{name}', for instance 'environment.type'.</param>
        /// <param name="defaultValue">The default value used if the capability flag isn't found.</param>
        /// <returns>A string value with the value associated with the capability.</returns>
        string GetCapability(string capability, string defaultValue);

        /// <summary>
        /// Returns the value of a capability flag for the session or its default value.
        /// If the capability flag doesn't exist it returns the default value provided.
        /// <param name="capability">The name of the capability using the format '{category}.{name}', for instance 'environment.type'.</param>
        /// <param name="defaultValue">The default value used if the capability flag isn't found.</param>
        /// <returns>A boolean value with the value associated with the capability.</returns>
        bool GetCapability(string capability, bool defaultValue);
    }
}
