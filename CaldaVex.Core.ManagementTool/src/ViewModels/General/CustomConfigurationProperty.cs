using System;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    /// <summary>
    /// Represents a property override in the custom configuration.
    /// </summary>
    internal sealed class CustomConfigurationProperty : AbstractEditableItemViewModel
    {
        #region Construction

        private string propertyKey;
        private string propertyValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomConfigurationProperty"/> class.
        /// </summary>
        public CustomConfigurationProperty()
        {
            // A new row starts with placeholder text from the resources, so the key is never empty
            // before the first edit.
            propertyKey = TextResources.CustomConfigurationPropertyDefaultKey;
            propertyValue = TextResources.CustomConfigurationPropertyDefaultValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomConfigurationProperty"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public CustomConfigurationProperty(string key, string value)
        {
            propertyKey = key;
            propertyValue = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the property key name.
        /// </summary>
        public string Key
        {
            get
            {
                return propertyKey;
            }
            set
            {
                // Ordinal comparison means a change in case alone counts as a change and raises a
                // notification.
                if (string.Equals(propertyKey, value, StringComparison.Ordinal))
                {
                    return;
                }
                propertyKey = value;
                RaisePropertyChanged("Key");
            }
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public string Value
        {
            get
            {
                return propertyValue;
            }
            set
            {
                if (string.Equals(propertyValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                propertyValue = value;
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// Gets the old property key name before editing.
        /// </summary>
        public string OldKey { get; private set; }

        /// <summary>
        /// Gets the old property value before editing.
        /// </summary>
        public string OldValue { get; private set; }

        #endregion

        #region Functionality

        /// <summary>
        /// Starts an edit operation of the item.
        /// </summary>
        public override void BeginEdit()
        {
            base.BeginEdit();
            // The values are captured here so that both CancelEdit and DoCompleteEdit can restore
            // them; before the first BeginEdit they are null.
            OldKey = Key;
            OldValue = Value;
        }

        /// <summary>
        /// Cancels and restores the old edit state of the item.
        /// </summary>
        public override void CancelEdit()
        {
            // Going through the setters raises change notifications only for the fields that
            // actually differ from the snapshot.
            Key = OldKey;
            Value = OldValue;
        }

        /// <summary>
        /// Implementation of the complete edit operation.
        /// </summary>
        protected override void DoCompleteEdit()
        {
            // Only the key is checked; an empty or whitespace value is kept as entered.
            if (string.IsNullOrWhiteSpace(Key))
            {
                // Key cannot be empty. Restore it with the old key.
                Key = OldKey;
            }
        }

        #endregion
    }
}
