/*
 * Keeps a PasswordBox and the Password of a DatabaseCredentialsViewModel in step by hand. When the
 * data context changes, the password is copied from the view model into the box. Each later change
 * in the box is copied back to the view model.
 */
using System.Windows;

using CaldaVex.Core.ManagementTool.ViewModels.Database;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents a view to specify the location and credentials of the <i>CaldaVex</i>
    /// database.
    /// </summary>
    internal partial class DatabaseCredentialsView
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="DatabaseCredentialsView"/> instance.
        /// </summary>
        public DatabaseCredentialsView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;

            // PasswordBox.Password is not a dependency property and cannot be bound, so this
            // handler does the copying that a binding would do.
            PasswordBox.PasswordChanged += OnPasswordChanged;
        }
        #endregion
        #region Private methods
        #region Data binding
        private void OnPasswordChanged(object sender,
                                       RoutedEventArgs routedEventArgs)
        {
            // If the data context is null or another type, the typed password is not stored
            // anywhere.
            if (!(DataContext is DatabaseCredentialsViewModel viewModel))
            {
                return;
            }

            viewModel.Password = PasswordBox.Password;
        }

        private void OnDataContextChanged(object sender,
                                          DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (!(dependencyPropertyChangedEventArgs.NewValue is DatabaseCredentialsViewModel viewModel))
            {
                return;
            }

            // Setting Password raises PasswordChanged, which writes the same value straight back
            // to the new view model. If the new context is not a credentials view model, the box
            // keeps its old text.
            PasswordBox.Password = viewModel.Password;
        }
        #endregion
        #endregion
    }
}
