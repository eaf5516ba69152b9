/*
 * Edits the add-in settings page: the add-ins on/off switch and a list of URL rewrite rules, each
 * a regex key mapped to a URL template in the configuration's AddInRewriteRules dictionary. The
 * constructor copies that dictionary into an editable collection of AddInRewriteRule items. It
 * then subscribes to the collection's ItemEdited and CollectionChanged events so that later edits
 * flow back into the dictionary. An edit rekeys or retemplates an entry, a removal deletes keys
 * and a reset clears the dictionary, and each of these marks the page dirty. Whether rewrite rules
 * are available is asked of IAddInsConfigurationPolicy and re-announced from
 * DoHandleConfigurationUpdate.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.AddIns;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    internal sealed class AddInsConfigurationViewModel : AbstractValidatingPageViewModel
    {
        /// <summary>
        /// Model whose AddInRewriteRules dictionary receives every committed rule edit, removal and
        /// reset from the collection below.
        /// </summary>
        private readonly CloneableAddInsConfiguration configuration;

        private readonly IAddInsConfigurationPolicy addInsConfigurationPolicy;

        public AddInsConfigurationViewModel(CloneableAddInsConfiguration configuration, IValidationErrorCodeProvider errorCodeProvider, IValidationErrorCodeFormatter errorCodeFormatter,
            IConfigurationValidationManager configurationValidationManager, IConfigurationUpdateNotifier configurationUpdateNotifier, IAddInsConfigurationPolicy addInsConfigurationPolicy) :
            base(TextResources.AddInsConfigurationTitle, TextResources.AddInsConfigurationDescription, errorCodeFormatter, errorCodeProvider, configurationValidationManager, configurationUpdateNotifier)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(addInsConfigurationPolicy, nameof(addInsConfigurationPolicy));

            this.configuration = configuration;
            this.addInsConfigurationPolicy = addInsConfigurationPolicy;

            this.AddInRewriteRules = new EditableItemViewModelCollection<AddInRewriteRule>();

            // Each dictionary entry becomes one item, with the key as the regex and the value as
            // the template, in the dictionary's enumeration order.
            foreach (var addInRewriteRule in this.configuration.AddInRewriteRules)
                AddInRewriteRules.Add(new AddInRewriteRule(addInRewriteRule.Key, addInRewriteRule.Value));

            // Subscribing after the copy means filling the collection does not call back into the
            // model.
            RegisterListenersForAddInRewriteRuleModifications();

            AddPropertyToErrorMappings();
        }

        /// <summary>
        /// Computed on each read from the policy, so bindings only see a new value when
        /// DoHandleConfigurationUpdate raises PropertyChanged for it.
        /// </summary>
        public bool AreAddInRewriteRulesEnabled => addInsConfigurationPolicy.AreAddInRewriteRulesAvailable(configuration);

        public bool AreAddInsEnabled
        {
            get => configuration.AreAddInsEnabled;
            set
            {
                // An equal value returns early, so a no-op write raises no change notification.
                if (configuration.AreAddInsEnabled == value)
                    return;

                configuration.AreAddInsEnabled = value;
                NotifyConfigurationChanged(nameof(AreAddInsEnabled));
            }
        }

        public EditableItemViewModelCollection<AddInRewriteRule> AddInRewriteRules { get; }

        protected override void DoHandleConfigurationUpdate()
        {
            RaisePropertyChanged(nameof(AreAddInRewriteRulesEnabled));
        }

        private void RegisterListenersForAddInRewriteRuleModifications()
        {
            AddInRewriteRules.ItemEdited += OnAddInRewriteRuleItemEdited;
            AddInRewriteRules.CollectionChanged += OnAddInRewriteRulesCollectionChanged;
        }

        private void OnAddInRewriteRulesCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Only Remove and Reset reach the model; Add, Replace and Move are ignored here, and
            // rule contents are written by UpdateAddinRewriteRuleInModel when ItemEdited fires.
            switch (notifyCollectionChangedEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    // OldItems is filtered to rule items and materialised into a list before the
                    // model is touched.
                    RemoveAddInRewriteRulesFromModel(notifyCollectionChangedEventArgs.OldItems.OfType<AddInRewriteRule>().ToList());
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ClearAddinRewriteRulesInModel();
                    break;
            }
        }

        private void OnAddInRewriteRuleItemEdited(object sender, ItemEditedEventArgs<AddInRewriteRule> itemEditedEventArgs)
        {
            UpdateAddinRewriteRuleInModel(itemEditedEventArgs.EditedItem);
        }

        private void RemoveAddInRewriteRulesFromModel(System.Collections.Generic.IEnumerable<AddInRewriteRule> items)
        {
            // An empty removal returns before IsDirty is set, so the page is not marked as
            // changed.
            if (!items.Any())
                return;

            // Matching is by UrlRegex alone, and regexes not present as keys are skipped, so
            // Remove is only called for existing entries.
            foreach (var oldRewriteRule in items.Where(item => configuration.AddInRewriteRules.ContainsKey(item.UrlRegex)))
                configuration.AddInRewriteRules.Remove(oldRewriteRule.UrlRegex);

            IsDirty = true;
        }

        private void UpdateAddinRewriteRuleInModel(AddInRewriteRule item)
        {
            AssertionHelper.NotNull(item, nameof(item));

            // Edit rejection has no side effects for avoiding unnecessary configuration updates,
            // because the key is not relevant anymore, because the edit is promised to be rejected anyway. 
            if (!String.Equals(item.UrlRegex, item.OldUrlRegex, StringComparison.Ordinal) && configuration.AddInRewriteRules.ContainsKey(item.UrlRegex))
            {
                // Example: with rules "a" and "b", renaming "a" to "b" cancels the edit and leaves
                // both entries as they were.
                item.CancelEdit();
                return;
            }

            // Removing the old key before adding the new one keeps one entry per rule. Editing
            // only the template of "a" removes "a" and re-adds it with the new template, while
            // renaming "a" to "c" leaves just "c".
            configuration.AddInRewriteRules.Remove(item.OldUrlRegex);
            configuration.AddInRewriteRules.Add(item.UrlRegex, item.UrlTemplate);

            NotifyConfigurationChanged(nameof(AreAddInsEnabled));
            IsDirty = true;
        }

        private void ClearAddinRewriteRulesInModel()
        {
            configuration.AddInRewriteRules.Clear();
            IsDirty = true;
        }

        private void AddPropertyToErrorMappings()
        {
            // Both rewrite-rule error codes are tied to the collection property as a whole rather
            // than to an individual rule.
            AddErrorMapping(AddInsValidationErrorCode.RewriteRuleTemplateNotValid, nameof(AddInRewriteRules));
            AddErrorMapping(AddInsValidationErrorCode.RewriteRuleRegularExpressionNotValid, nameof(AddInRewriteRules));
        }
    }   
}
