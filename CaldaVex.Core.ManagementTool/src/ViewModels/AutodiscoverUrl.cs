using System;

namespace CaldaVex.Core.ManagementTool.ViewModels
{
    /// <summary>
    /// Provides the view model for an Autodiscover URL.
    /// </summary>
    internal sealed class AutodiscoverUrl : AbstractEditableItemViewModel
    {
        /// <summary>
        /// Provides the Autodiscover URL.
        /// </summary>
        private string url;


        /// <summary>
        /// Instantiates an <see cref="AutodiscoverUrl"/>
        /// </summary>
        public AutodiscoverUrl()
        {
        }

        /// <summary>
        /// Instantiates an <see cref="AutodiscoverUrl"/> with the given initial URL.
        /// </summary>
        /// <param name="url"> The initial URL. </param>
        public AutodiscoverUrl(string url)
        {
            this.url = url;
        }


        /// <summary>
        /// Gets or sets the Autodiscover URL.
        /// </summary>
        /// <remarks> This is a DNS name. For example, "autodiscover.foundation.example.com" </remarks>
        public string Url
        {
            get
            {
                return this.url;
            }

            set
            {
                // An ordinal comparison of equal values returns early, so no change notification
                // is raised.
                if (String.Equals(url, value, StringComparison.Ordinal)) return;

                url = value;
                this.RaisePropertyChanged("Url");
            }
        }

        /// <summary>
        /// Provides the non-edit-mode value of the <see cref="Url" /> property.
        /// </summary>
        public string OldUrl { get; private set; }


        /// <summary>
        /// Marks that the item is being edited.
        /// </summary>
        public override void BeginEdit()
        {
            base.BeginEdit();
            // The value captured here is used by CancelEdit and by DoCompleteEdit when the edit
            // ends blank.
            this.OldUrl = this.Url;
        }

        /// <summary>
        /// Cancels editing the Autodiscover URL.
        /// </summary>
        public override void CancelEdit()
        {
            this.Url = this.OldUrl;
        }

        /// <summary>
        /// Completes editing the Autodiscover URL.
        /// </summary>
        protected override void DoCompleteEdit()
        {
            // If you've passed validation, you shouldn't be able to set a "valid" entry back to nothing unless you haven't entered anything.
            if (String.IsNullOrWhiteSpace(this.Url))
            {
                // A URL that is blank or whitespace reverts to the value captured in BeginEdit. An
                // item that started out empty therefore stays empty.
                this.Url = this.OldUrl;
            }
        }
    }
}
