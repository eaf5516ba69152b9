/*
 * Pairs a property name with the messages shown on it for one error code. The validating page
 * stores one per mapped code and puts its ErrorMessages into, or concatenates them onto, that
 * property's error list.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.ViewModels.Validation
{
    internal sealed class ValidationErrorProperties
    {
        public ValidationErrorProperties(string propertyName, IEnumerable<string> errorMessages)
        {
            PropertyName = propertyName;
            ErrorMessages = errorMessages;
        }

        public IEnumerable<string> ErrorMessages { get; }

        public string PropertyName { get; }
    }
}
