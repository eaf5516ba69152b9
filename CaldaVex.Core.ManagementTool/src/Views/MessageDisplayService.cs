/*
 * Shows the tool's message boxes and its file, folder, about, port manager and validation-warning
 * dialogs as modal windows over one owner window. Each public method does its window work through
 * DispatchOnOwnerThread. That method runs the work inline on the owner's UI thread and otherwise
 * blocks in Dispatcher.Invoke, so callers return only after the dialog has closed. Fields record
 * the windows that are open, which lets the Hide methods and callbacks close them and keeps most
 * dialog kinds to one copy at a time. Yes/no answers reach the caller through a view-model
 * callback that stores the result in a field, which is read after the box closes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using CaldaVex.Core.Common.Runtime;
using Microsoft.Win32;
using CaldaVex.Core.ManagementTool.ViewModels;
using CaldaVex.Core.ManagementTool.ViewModels.Application;
using CaldaVex.Core.ManagementTool.Views.Windows;

namespace CaldaVex.Core.ManagementTool.Views {
    internal sealed class MessageDisplayService : IMessageDisplayService {
        private readonly Window owner;
        private readonly IClipboardService clipboardService;
        private readonly String productName;

        /// <summary>
        /// These hold the windows currently inside ShowDialog. Each is set before ShowDialog and
        /// cleared afterwards or by its Hide. While portQueryDialog, validationWarningDialog or
        /// customMessageBox is non-null, another Show of that kind returns at once. aboutWindow is
        /// only recorded and blocks nothing.
        /// </summary>
        private Window portQueryDialog;
        private Window validationWarningDialog;
        private Window aboutWindow;
        private Window customMessageBox;
        /// <summary>
        /// This is the last answer passed to HideCustomMessageBox. ShowYesNoQuery returns it after
        /// its box closes, so it keeps the previous value if that callback is not invoked.
        /// </summary>
        private Boolean yesNoQueryResult;

        /// <summary>
        /// productName must be non-empty and becomes the title of the port manager and custom
        /// message windows. owner is both the parent of the dialogs and the source of the
        /// dispatcher used for marshalling.
        /// </summary>
        public MessageDisplayService(String productName, Window owner, IClipboardService clipboardService) {
            AssertionHelper.NotNullOrEmpty(productName, "productName");
            this.productName = productName;
            this.owner = owner;
            this.clipboardService = clipboardService;
        }

        public void Show(String title, String message) {
            this.DispatchOnOwnerThread(() => this.ShowCustomMessageBox(title, message, CustomMessageWindowType.Simple));
        }

        /// <summary>
        /// Starts the dialog on the view model's current file and accepts only existing files. File
        /// is written back only when the dialog returns true, so cancelling leaves it unchanged.
        /// </summary>
        public void Show(OpenFileViewModel openFileViewModel) {
            this.DispatchOnOwnerThread(() => {
                var openFileDialog = new OpenFileDialog {
                                                            CheckFileExists = true,
                                                            CheckPathExists = true,
                                                            Filter = openFileViewModel.Filter,
                                                            Title = openFileViewModel.Title,
                                                            FileName = openFileViewModel.File,
                                                        };

                var openFileResult = openFileDialog.ShowDialog(this.owner);
                if (openFileResult.Value) {
                    openFileViewModel.File = openFileDialog.FileName;
                }
            });
        }

        public void ShowInfo(String title, String message) {
            this.DispatchOnOwnerThread(() => this.ShowCustomMessageBox(title, message, CustomMessageWindowType.Info));
        }

        public void ShowError(String title, String message) {
            this.DispatchOnOwnerThread(() => this.ShowCustomMessageBox(title, message, CustomMessageWindowType.Error));
        }

        public void ShowWarning(String title, String message) {
            this.DispatchOnOwnerThread(() => this.ShowCustomMessageBox(title, message, CustomMessageWindowType.Warning));
        }

        /// <summary>
        /// This returns after the box has closed, because both the inline call and
        /// Dispatcher.Invoke wait for ShowDialog. If a custom box is already open, nothing is shown
        /// and the earlier stored answer is returned.
        /// </summary>
        public Boolean ShowYesNoQuery(String title, String message) {
            this.DispatchOnOwnerThread(() => this.ShowCustomMessageBox(title, message, CustomMessageWindowType.YesNoQuery));
            return this.yesNoQueryResult;
        }

        public void Show(SaveFileViewModel viewModel) {
            this.DispatchOnOwnerThread(() => {
                // An empty or whitespace File gives an empty start folder. Otherwise, for example,
                // C:\Logs\app.log starts the dialog in C:\Logs.
                var folderPath = String.IsNullOrWhiteSpace(viewModel.File) ? String.Empty : Path.GetDirectoryName(viewModel.File);
                var saveFileDialog = new SaveFileDialog {
                                                            FileName = viewModel.File,
                                                            Filter = viewModel.Filter,
                                                            InitialDirectory = folderPath,
                                                            Title = viewModel.Title,
                                                        };

                var openFileResult = saveFileDialog.ShowDialog(this.owner);
                if (openFileResult.Value) {
                    viewModel.File = saveFileDialog.FileName;
                }
            });
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "False positive.")]
        public void Show(SelectFolderViewModel viewModel) {
            this.DispatchOnOwnerThread(() => {
                // GetDirectoryName takes the parent of the path. A stored folder C:\Data\Out
                // therefore opens the browser at C:\Data, and an empty Folder starts at the parent
                // of the current directory.
                var initialPath = Path.GetDirectoryName(String.IsNullOrEmpty(viewModel.Folder) ? Environment.CurrentDirectory : viewModel.Folder);
                var openFileDialog = new System.Windows.Forms.FolderBrowserDialog {
                                                                   Description = viewModel.Title,
                                                                   SelectedPath = initialPath,
                                                                   ShowNewFolderButton = true,
                                                               };

                // FolderBrowserDialog is a Windows Forms dialog, so the WPF owner is converted
                // with ToLegacyHandle for its ShowDialog overload. Only an OK result updates
                // Folder.
                var openFolderResult = openFileDialog.ShowDialog(this.owner.ToLegacyHandle());
                if (openFolderResult == System.Windows.Forms.DialogResult.OK) {
                    viewModel.Folder = openFileDialog.SelectedPath;
                }
            });
        }

        /// <summary>
        /// Unlike the other dialogs, a call made while the about window is open is not blocked.
        /// </summary>
        public void Show(AboutViewModel viewModel) {
            this.DispatchOnOwnerThread(() => {
                var aboutWindow = new AboutWindow {
                                                      Owner = this.owner,
                                                      WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                                      DataContext = viewModel,
                                                  };
                this.aboutWindow = aboutWindow;

                aboutWindow.ShowDialog();
                this.aboutWindow = null;
            });
        }

        public void Show(PortManagerViewModel viewModel) {
            // This is wired before dispatching, so the view model's cancel action closes the
            // dialog through Hide, which marshals to the UI thread itself.
            viewModel.CancelCallback = this.Hide;
            this.DispatchOnOwnerThread(() => {
                // Only one port manager window is shown at a time. A repeat call returns without
                // showing anything or waiting.
                if (this.portQueryDialog != null) return;

                var win = new PortManagerWindow {
                                                    Owner = this.owner,
                                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                                    DataContext = viewModel,
                                                    Title = this.productName,
                                                };
                this.portQueryDialog = win;

                win.ShowDialog();
                this.portQueryDialog = null;
            });
        }

        public void Hide(PortManagerViewModel viewModel) {
            this.DispatchOnOwnerThread(() => {
                if (this.portQueryDialog == null) return;

                // Close ends the ShowDialog call in the matching Show. That Show then clears the
                // field as well.
                this.portQueryDialog.Close();
                this.portQueryDialog = null;
            });
        }

        public void Show(ValidationWarningViewModel viewModel) {
            this.DispatchOnOwnerThread(() => {
                // Only one validation warning window is shown at a time. Repeat calls return
                // immediately.
                if (this.validationWarningDialog != null) return;

                var win = new ValidationWarningWindow {
                                                    Owner = this.owner,
                                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                                    DataContext = viewModel
                                                };
                this.validationWarningDialog = win;

                win.ShowDialog();
                this.validationWarningDialog = null;
            });
        }

        public void Hide(ValidationWarningViewModel viewModel) {
            this.DispatchOnOwnerThread(() => {
                if (this.validationWarningDialog == null) return;

                this.validationWarningDialog.Close();
                this.validationWarningDialog = null;
            });
        }

        /// <summary>
        /// Callers reach this only through DispatchOnOwnerThread, so it runs on the owner's thread.
        /// A message that arrives while another custom box is open is dropped, not queued.
        /// </summary>
        private void ShowCustomMessageBox(String title, String message, CustomMessageWindowType type) {
            if (this.customMessageBox != null) return;

            // The view model reports the user's choice through ResultCallback, which stores the
            // answer and closes this window.
            var viewModel = new CustomMessageWindowViewModel(title, message, type, this.clipboardService) {
                                                                                                              ResultCallback = this.HideCustomMessageBox,
                                                                                                          };
            var aboutWindow = new CustomMessageWindow {
                                                          Owner = this.owner,
                                                          WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                                          DataContext = viewModel,
                                                          Title = this.productName
                                                      };
            this.customMessageBox = aboutWindow;

            aboutWindow.ShowDialog();
            this.customMessageBox = null;
        }

        /// <summary>
        /// The result is stored before dispatching, so it is already set when ShowDialog in
        /// ShowCustomMessageBox returns and ShowYesNoQuery reads it.
        /// </summary>
        private void HideCustomMessageBox(Boolean result) {
            this.yesNoQueryResult = result;
            this.DispatchOnOwnerThread(() => {
                if (this.customMessageBox == null) return;

                this.customMessageBox.Close();
                this.customMessageBox = null;
            });
        }

        /// <summary>
        /// CheckAccess avoids a nested Invoke when already on the UI thread. Invoke is synchronous,
        /// so a caller on another thread blocks until the action, including any modal dialog it
        /// opens, has finished.
        /// </summary>
        private void DispatchOnOwnerThread(Action action) {
            if (this.owner.Dispatcher.CheckAccess()) {
                action();
            }
            else {
                this.owner.Dispatcher.Invoke(action);
            }
        }
    }
}
