using System;
using System.Globalization;
using JetBrains.Annotations;

namespace CaldaVex.Core.Common.Runtime
{
    /// <summary>
    /// Checks the arguments handed to a member and throws the argument exception that fits when one is not acceptable.
    /// </summary>
    public static class AssertionHelper
    {
        /// <summary>
        /// Asserts that a value is not null.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="value">The value to check.</param>
        /// <param name="name">The name of the argument that holds the value.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="value"/> is null.</exception>
        [ContractAnnotation("value:null => halt")]
        public static void NotNull<T>([NoEnumeration] this T value, [InvokerParameterName] string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        /// <summary>
        /// Asserts that a string is neither null nor empty.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <param name="name">The name of the argument that holds the string.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="value"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown when <paramref name="value"/> is empty.</exception>
        [ContractAnnotation("value:null => halt")]
        public static void NotNullOrEmpty(this string value, [InvokerParameterName] string name)
        {
            NotNull(value, name);

            if (value.Length == 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Argument '{0}' must not be empty.", name), name);
            }
        }

        /// <summary>
        /// Asserts that a value lies between a minimum and a maximum, both inclusive.
        /// </summary>
        /// <param name="minimum">The smallest value allowed.</param>
        /// <param name="maximum">The largest value allowed.</param>
        /// <param name="value">The value to check.</param>
        /// <param name="name">The name of the argument that holds the value.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when <paramref name="value"/> lies outside the range.</exception>
        public static void InRange(long minimum, long maximum, long value, [InvokerParameterName] string name)
        {
            if (value < minimum || value > maximum)
            {
                throw new ArgumentOutOfRangeException(name, value, string.Format(CultureInfo.InvariantCulture, "Argument '{0}' must lie between {1} and {2} inclusive.", name, minimum, maximum));
            }
        }

        /// <summary>
        /// Asserts that a value is not negative and lies below an exclusive upper bound.
        /// </summary>
        /// <param name="upperBound">The exclusive upper bound.</param>
        /// <param name="value">The value to check.</param>
        /// <param name="name">The name of the argument that holds the value.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when <paramref name="value"/> is negative or not below <paramref name="upperBound"/>.</exception>
        public static void InRange(long upperBound, long value, [InvokerParameterName] string name)
        {
            if (value < 0 || value >= upperBound)
            {
                throw new ArgumentOutOfRangeException(name, value, string.Format(CultureInfo.InvariantCulture, "Argument '{0}' must not be negative and must be below {1}.", name, upperBound));
            }
        }

        /// <summary>
        /// Asserts that a value is not null and is an instance of a type.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="type">The type that the value must be an instance of.</param>
        /// <param name="name">The name of the argument that holds the value.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="value"/> or <paramref name="type"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown when <paramref name="value"/> is not an instance of <paramref name="type"/>.</exception>
        [ContractAnnotation("value:null => halt")]
        public static void OfType(object value, [NotNull] Type type, [InvokerParameterName] string name)
        {
            NotNull(value, name);
            NotNull(type, nameof(type));

            if (!type.IsInstanceOfType(value))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Argument '{0}' must be of type '{1}' but is of type '{2}'.", name, type, value.GetType()), name);
            }
        }
    }
}
