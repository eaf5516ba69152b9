using System;

namespace CaldaVex.Core.Ucma.Preferences
{
    /// <summary>
    /// Flags, so several categories can combine, for example Groups | Filters == 3.
    /// </summary>
    [Flags]
    internal enum PreferencesAsyncOperationCategories
    {
        /// <summary>
        /// No category at all; it must stay zero for flag tests to work.
        /// </summary>
        None = 0,

        Groups = 1 << 0,
        Contacts = 1 << 1,
        Filters = 1 << 2,
    }

    /// <summary>
    /// Interface defining a list of key value pairs
    /// </summary>    
    internal interface IPropertyList
    {
        /// <summary>
        /// Adds a key-Value pair of type string
        /// </summary>
        void Add(string key, string value);

        /// <summary>
        /// Adds a key-Value pair of type integer
        /// </summary>
        void Add(string key, int value);

        /// <summary>
        /// Adds a key-Value pair of type long
        /// </summary>
        void Add(string key, long value);

        /// <summary>
        /// Adds a key-Value pair of type boolean
        /// </summary>
        void Add(string key, bool value);

        /// <summary>
        /// Returns the string value for the specified key
        /// </summary>
        string GetString(string key);

        /// <summary>
        /// Returns the integer value for the specified key
        /// </summary>
        int GetInteger(string key);

        /// <summary>
        /// Returns the long value for the specified key
        /// </summary>
        long GetLong(string key);

        /// <summary>
        /// Returns the boolean value for the specified key
        /// </summary>
        bool GetBoolean(string key);

        /// <summary>
        /// Returns a value indicating whether the key exists
        /// </summary>
        bool ContainsKey(string key);
    }
}
