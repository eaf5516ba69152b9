using System;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    /// <summary>
    /// Represents an add-in rewrite rule.
    /// </summary>
    internal sealed class AddInRewriteRule : AbstractEditableItemViewModel
    {
        #region Construction

        private string urlRegex;
        private string urlTemplate;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInRewriteRule"/> class.
        /// </summary>
        public AddInRewriteRule()
        {
            // A new rule starts with resource defaults, so neither field is empty before the first
            // edit.
            urlRegex = TextResources.AddinUrlRegexDefaultRule;
            urlTemplate = TextResources.AddinUrlTemplateDefaultRule;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInRewriteRule"/> class.
        /// </summary>
        /// <param name="regex">The regular expression of the new rewrite rule.</param>
        /// <param name="template">The URL template of the new rewrite rule.</param>
        public AddInRewriteRule(string regex, string template)
        {
            urlRegex = regex;
            urlTemplate = template;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the regular expression of the rewrite rule.
        /// </summary>
        public string UrlRegex
        {
            get
            {
                return urlRegex;
            }
            set
            {
                // Ordinal comparison means a change in case alone counts as a change in the
                // pattern.
                if (string.Equals(urlRegex, value, StringComparison.Ordinal))
                {
                    return;
                }
                urlRegex = value;
                RaisePropertyChanged("UrlRegex");
            }
        }

        /// <summary>
        /// Gets or sets the URL template of the rewrite rule.
        /// </summary>
        public string UrlTemplate
        {
            get
            {
                return urlTemplate;
            }
            set
            {
                if (string.Equals(urlTemplate, value, StringComparison.Ordinal))
                {
                    return;
                }
                urlTemplate = value;
                RaisePropertyChanged("UrlTemplate");
            }
        }

        /// <summary>
        /// Gets the old regular expression of the rewrite rule before editing.
        /// </summary>
        public string OldUrlRegex { get; private set; }

        /// <summary>
        /// Gets the old URL template of the rewrite rule before editing.
        /// </summary>
        public string OldUrlTemplate { get; private set; }

        #endregion

        #region Functionality

        /// <summary>
        /// Starts an edit operation of the item.
        /// </summary>
        public override void BeginEdit()
        {
            base.BeginEdit();
            // Both fields are captured so that CancelEdit or a blank entry can restore them.
            OldUrlRegex = UrlRegex;
            OldUrlTemplate = UrlTemplate;
        }

        /// <summary>
        /// Cancels and restores the old edit state of the item.
        /// </summary>
        public override void CancelEdit()
        {
            UrlRegex = OldUrlRegex;
            UrlTemplate = OldUrlTemplate;
        }

        /// <summary>
        /// Implementation of the complete edit operation.
        /// </summary>
        protected override void DoCompleteEdit()
        {
            // Each field is checked separately, so a blank regex is restored while a valid new
            // template is kept.
            if (string.IsNullOrWhiteSpace(UrlRegex))
            {
                // Rewrite rule regex cannot be empty. Restore it with the old regex.
                UrlRegex = OldUrlRegex;
            }

            // The template is restored independently of the regex.
            if (string.IsNullOrWhiteSpace(UrlTemplate))
            {
                // Rewrite rule URL template cannot be empty. Restore it with the old URL template.
                UrlTemplate = OldUrlTemplate;
            }
        }

        #endregion
    }
}
