using System;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    /// <summary>
    /// Represents an ICE server entry.
    /// </summary>
    internal sealed class IceServerItemViewModel : AbstractEditableItemViewModel
    {
        #region Construction

        /// <summary>
        /// The parameterless constructor pre-fills the address with the "stun:" scheme so that a
        /// new row only needs the host to be typed.
        /// </summary>
        private string serverAddress;
        private string userName;
        private string password;

        /// <summary>
        /// Initializes a new instance of the <see cref="IceServerItemViewModel"/> class.
        /// </summary>
        public IceServerItemViewModel()
        {
            this.serverAddress = "stun:";
            // The credentials start as empty strings rather than null, because the validation
            // codes treat them as optional unless the server requires them.
            this.userName = string.Empty;
            this.password = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IceServerItemViewModel"/> class.
        /// </summary>
        /// <param name="serverAddress">The server address of the new ICE server.</param>
        /// <param name="userName">The user name of the new ICE server.</param>
        /// <param name="password">The password of the new ICE server.</param>
        public IceServerItemViewModel(string serverAddress, string userName, string password)
        {
            this.serverAddress = serverAddress;
            this.userName = userName;
            this.password = password;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the server address of the ICE server.
        /// </summary>
        public string ServerAddress
        {
            get
            {
                return this.serverAddress;
            }
            set
            {
                // Ordinal comparison means a change in case alone counts as a change, and an
                // unchanged value raises no PropertyChanged event.
                if (string.Equals(this.serverAddress, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.serverAddress = value;
                RaisePropertyChanged("ServerAddress");
            }
        }

        /// <summary>
        /// Gets or sets the user name of the ICE server.
        /// </summary>
        public string UserName
        {
            get
            {
                return this.userName;
            }
            set
            {
                if (string.Equals(this.userName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Gets or sets the password of the ICE server.
        /// </summary>
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                if (string.Equals(this.password, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.password = value;
                RaisePropertyChanged("Password");
            }
        }

        /// <summary>
        /// Gets the old server address of the ICE server before editing.
        /// </summary>
        public string OldServerAddress
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the old user name of the ICE server before editing.
        /// </summary>
        public string OldUserName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the old password of the ICE server before editing.
        /// </summary>
        public string OldPassword
        {
            get;
            private set;
        }

        #endregion

        #region Functionality

        /// <summary>
        /// Starts an edit operation of the item.
        /// </summary>
        public override void BeginEdit()
        {
            base.BeginEdit();
            // The snapshot must be taken before any change; CancelEdit and DoCompleteEdit both
            // restore from it.
            this.OldServerAddress = ServerAddress;
            this.OldUserName = UserName;
            this.OldPassword = Password;
        }

        /// <summary>
        /// Cancels and restores the old edit state of the item.
        /// </summary>
        public override void CancelEdit()
        {
            // Each setter raises a notification only if its value differs from the snapshot.
            ServerAddress = OldServerAddress;
            UserName = OldUserName;
            Password = OldPassword;
        }

        /// <summary>
        /// Implementation of the complete edit operation.
        /// </summary>
        protected override void DoCompleteEdit()
        {
            // Only the address is required here; empty credentials are left for the configuration
            // validation to report.
            if (string.IsNullOrWhiteSpace(ServerAddress))
            {
                // Server address cannot be empty. Restore it with the old server address.
                ServerAddress = OldServerAddress;
            }
        }

        #endregion
    }
}
