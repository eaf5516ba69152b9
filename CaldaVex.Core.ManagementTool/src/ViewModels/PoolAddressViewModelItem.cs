using System;

namespace CaldaVex.Core.ManagementTool.ViewModels
{
    /// <summary>
    /// Provides the view model for the public pool address.
    /// </summary>
    internal sealed class PoolAddressViewModelItem : AbstractEditableItemViewModel
    {
        /// <summary>
        /// Provides the public pool address.
        /// </summary>
        private string address;


        /// <summary>
        /// Instantiates a <see cref="PoolAddressViewModelItem"/>
        /// </summary>
        public PoolAddressViewModelItem()
        {

        }

        /// <summary>
        /// Instantiates a <see cref="PoolAddressViewModelItem"/> with the given initial address.
        /// </summary>
        /// <param name="address"> The initial address. </param>
        public PoolAddressViewModelItem(string address)
        {
            this.address = address;
        }


        /// <summary>
        /// Gets or sets the public pool address.
        /// </summary>
        /// <remarks> This is a DNS name. For example, "external.foundation.example.com" </remarks>
        public string Address
        {
            get
            {
                return this.address;
            }

            set
            {
                // Equal values are ignored, so setting the same address again raises no change
                // notification.
                if (string.Equals(this.address, value, StringComparison.Ordinal)) return;

                this.address = value;
                this.RaisePropertyChanged("Address");
            }
        }

        /// <summary>
        /// Provides the non-edit-mode value of the <see cref="Address" /> property.
        /// </summary>
        public string OldAddress { get; private set; }


        /// <summary>
        /// Marks that the item is being edited.
        /// </summary>
        public override void BeginEdit()
        {
            base.BeginEdit();
            // The value captured here is what CancelEdit restores, and what DoCompleteEdit
            // restores when the edit ends blank.
            this.OldAddress = this.Address;
        }


        /// <summary>
        /// Cancels editing the address.
        /// </summary>
        public override void CancelEdit()
        {
            this.Address = this.OldAddress;
        }


        /// <summary>
        /// Completes editing the address.
        /// </summary>
        protected override void DoCompleteEdit()
        {
            // If you've passed validation, you shouldn't be able to set a "valid" entry back to nothing unless you haven't entered anything.
            if (string.IsNullOrWhiteSpace(Address))
            {
                // An edit that leaves the address empty or whitespace puts back the value captured
                // in BeginEdit. For example, editing "a.example.com" down to "" ends with
                // "a.example.com" again. If BeginEdit was never called, OldAddress is null.
                this.Address = this.OldAddress;
            }
        }
    }
}
