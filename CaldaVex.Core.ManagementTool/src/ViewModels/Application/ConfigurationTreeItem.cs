/*
 * Holds one node of the management tool's configuration tree: a title, an optional page view model
 * and a list of child nodes. Setting Title or Page raises a change notification through
 * ViewModelBase, but adding to or removing from Children raises none.
 */
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Views;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
    internal sealed class ConfigurationTreeItem : ViewModelBase
    {
        public ConfigurationTreeItem(string title)
        {
            AssertionHelper.NotNull(title, "title");

            //
            // Configuration tree properties.
            Title = title;
            // Created once and exposed without a setter, so callers change the list's contents,
            // never the list itself.
            Children = new List<ConfigurationTreeItem>();
        }

        #region Tree Structure
        public List<ConfigurationTreeItem> Children
        {
            get;
        }
        #endregion

        public string Title
        {
            get => this.title;
            set
            {
                AssertionHelper.NotNull(value, "value");
                this.title = value;
                RaisePropertyChanged("Title");
            }
        }

        #region Page-Specific Properties
        public PageViewModelBase Page
        {
            get => page;
            set
            {
                // Unlike Title, this takes null without a check.
                page = value;
                RaisePropertyChanged("Page");
            }
        }
        #endregion

        #region Overrides
        public override string ToString()
        {
            return $"[Configuration Tree Item: Title='{Title}', Children='{(Children.Any() ? string.Join(", ", Children) : "<none>")}']";
        }
        #endregion

        #region Fields
        //
        // Private backing fields.
        private PageViewModelBase page;
        private string title;
        #endregion
    }
}
