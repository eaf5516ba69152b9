using System;
using System.Collections.Concurrent;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// A service locator that keeps one service per type in memory.
    /// </summary>
    public sealed class SimpleServiceLocator : ServiceLocator
    {
        private readonly ConcurrentDictionary<Type, object> services = new ConcurrentDictionary<Type, object>();

        /// <inheritdoc />
        public override T GetObjectOfType<T>()
        {
            if (!this.services.TryGetValue(typeof(T), out object value))
            {
                throw new InvalidOperationException(string.Format("Cannot get a service of type '{0}' as none has been registered.", typeof(T)));
            }

            return (T)value;
        }

        /// <inheritdoc />
        public override void RegisterObjectForType<T>(T value)
        {
            AssertionHelper.NotNull(value, nameof(value));

            this.services[typeof(T)] = value;
        }

        public override string ToString()
        {
            return string.Format("[Simple Service Locator: Services='{0}']", this.services.Count);
        }
    }
}
