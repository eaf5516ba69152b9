using System;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Holds the services of a program by their type, for the places the program cannot hand them to directly.
    /// </summary>
    public abstract class ServiceLocator
    {
        private static volatile ServiceLocator instance;

        /// <summary>
        /// Gets or sets the service locator of the program.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown on get when no service locator has been set.</exception>
        public static ServiceLocator Instance
        {
            get
            {
                ServiceLocator current = instance;

                if (current == null)
                {
                    throw new InvalidOperationException("Cannot get the service locator as none has been set.");
                }

                return current;
            }

            set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Gets the service registered for the given type.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <returns>The service.</returns>
        /// <exception cref="InvalidOperationException">Thrown when no service is registered for the type.</exception>
        public abstract T GetObjectOfType<T>();

        /// <summary>
        /// Registers a service for the given type, replacing the one registered before.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="value">The service.</param>
        public abstract void RegisterObjectForType<T>(T value);
    }
}
