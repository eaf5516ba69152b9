/*
 * Edits the free-form key/value pairs in the advanced section of the general configuration. The
 * constructor copies each pair into an editable item collection and then subscribes to it. A
 * finished item edit rewrites that key in the configuration, removals delete keys, and a reset
 * clears them all. Each model change sets IsDirty, and item edits also go through
 * NotifyConfigurationChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
  internal sealed class AdvancedConfigurationViewModel : AbstractValidatingPageViewModel
  {
    private readonly CloneableGeneralConfiguration configuration;

    public AdvancedConfigurationViewModel(
      CloneableGeneralConfiguration configuration,
      IValidationErrorCodeProvider errorCodeProvider,
      IValidationErrorCodeFormatter errorCodeFormatter,
      IConfigurationValidationManager configurationValidationManager,
      IConfigurationUpdateNotifier configurationUpdateNotifier)
      : base(
        TextResources.AdvancedConfigurationTitle,
        TextResources.AdvancedConfigurationDescription,
        errorCodeFormatter,
        errorCodeProvider,
        configurationValidationManager,
        configurationUpdateNotifier)
    {
      AssertionHelper.NotNull(configuration, nameof(configuration));

      this.configuration = configuration;

      CustomConfigurationProperties = new EditableItemViewModelCollection<CustomConfigurationProperty>();
      // Entries are copied before the handlers below are attached, so filling the collection does
      // not write back into the configuration.
      foreach (var property in this.configuration.AdvancedConfiguration)
      {
        CustomConfigurationProperties.Add(new CustomConfigurationProperty(property.Key, property.Value));
      }

      CustomConfigurationProperties.ItemEdited += OnCustomPropertyEdited;
      CustomConfigurationProperties.CollectionChanged += OnCustomPropertiesCollectionChanged;
    }

    public EditableItemViewModelCollection<CustomConfigurationProperty> CustomConfigurationProperties { get; }

    protected override void DoHandleConfigurationUpdate()
    {
      RaisePropertyChanged(nameof(CustomConfigurationProperties));
    }

    private void OnCustomPropertyEdited(object sender, ItemEditedEventArgs<CustomConfigurationProperty> eventArgs)
    {
      UpdateCustomConfigurationPropertyInModel(eventArgs.EditedItem);
    }

    private void UpdateCustomConfigurationPropertyInModel(CustomConfigurationProperty property)
    {
      // A rename onto a key that already exists is rejected with CancelEdit, and nothing is
      // written. For example, with keys a and b, renaming a to b stops here. An edit that keeps
      // its key passes, since OldKey then equals Key.
      if (!string.Equals(property.Key, property.OldKey, StringComparison.Ordinal) &&
          configuration.AdvancedConfiguration.ContainsKey(property.Key))
      {
        property.CancelEdit();
        return;
      }

      // Removing the old key before adding lets an unchanged key be rewritten with its new value,
      // and lets a rename drop the old entry, without the add meeting an existing key.
      configuration.AdvancedConfiguration.Remove(property.OldKey);
      configuration.AdvancedConfiguration.Add(property.Key, property.Value);

      NotifyConfigurationChanged(nameof(CustomConfigurationProperties));
      IsDirty = true;
    }

    private void OnCustomPropertiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
    {
      // Only Remove and Reset reach the model here; other actions, such as Add, leave the
      // configuration unchanged in this handler.
      switch (eventArgs.Action)
      {
        case NotifyCollectionChangedAction.Remove:
          // OldItems are copied into a list of the item type so that the removal works on a fixed
          // set.
          RemoveCustomConfigurationPropertiesFromModel(eventArgs.OldItems.OfType<CustomConfigurationProperty>().ToList());
          break;

        case NotifyCollectionChangedAction.Reset:
          ClearCustomConfigurationPropertiesInModel();
          break;
      }
    }

    private void RemoveCustomConfigurationPropertiesFromModel(IEnumerable<CustomConfigurationProperty> properties)
    {
      // An empty removal returns without setting IsDirty.
      if (!properties.Any())
      {
        return;
      }

      // Removes by each item's current Key and skips keys the configuration does not hold.
      var keysToRemove = properties.Where(p => configuration.AdvancedConfiguration.ContainsKey(p.Key));
      foreach (var removedProperty in keysToRemove)
      {
        configuration.AdvancedConfiguration.Remove(removedProperty.Key);
      }

      IsDirty = true;
    }

    private void ClearCustomConfigurationPropertiesInModel()
    {
      configuration.AdvancedConfiguration.Clear();
      IsDirty = true;
    }
  }
}
