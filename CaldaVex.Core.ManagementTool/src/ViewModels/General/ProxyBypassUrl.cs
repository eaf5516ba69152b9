using System;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    /// <summary>
    /// Represents a proxy bypass URl expression.
    /// </summary>
    internal sealed class ProxyBypassUrl : AbstractEditableItemViewModel
    {
        #region Construction

        /// <summary>
        /// The parameterless constructor leaves the URL null; such an item is removed by the view
        /// model when it is committed empty.
        /// </summary>
        private string url;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyBypassUrl"/> class.
        /// </summary>
        public ProxyBypassUrl()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyBypassUrl"/> class.
        /// </summary>
        /// <param name="url">The url expression of the new proxy bypass URL.</param>
        public ProxyBypassUrl(string url)
        {
            this.url = url;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the url expression of the proxy bypass URL.
        /// </summary>
        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                // Ordinal comparison means a change in case alone counts as a distinct URL.
                if (string.Equals(url, value, StringComparison.Ordinal))
                {
                    return;
                }
                url = value;
                RaisePropertyChanged("Url");
            }
        }

        /// <summary>
        /// Gets the old url expression of the proxy bypass URL before editing.
        /// </summary>
        public string OldUrl { get; private set; }

        #endregion

        #region Functionality

        /// <summary>
        /// Starts an edit operation of the item.
        /// </summary>
        public override void BeginEdit()
        {
            base.BeginEdit();
            // OldUrl is also the key that the view model removes from the configuration when an
            // edit is committed.
            OldUrl = Url;
        }

        /// <summary>
        /// Cancels and restores the old edit state of the item.
        /// </summary>
        public override void CancelEdit()
        {
            Url = OldUrl;
        }

        /// <summary>
        /// Implementation of the complete edit operation.
        /// </summary>
        protected override void DoCompleteEdit()
        {
            // If OldUrl is also empty, as for a new row, the URL stays blank and the view model
            // removes the row.
            if (string.IsNullOrWhiteSpace(Url))
            {
                // Proxy bypass URL cannot be empty. Restore it with the old url.
                Url = OldUrl;
            }
        }

        #endregion
    }
}
