using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.ViewModels
{
    /// <summary>
    /// Base class for all page-based view models found throughout the application.
    /// Provides methods and callbacks when certain pages are changed.
    /// </summary>
    internal class PageViewModelBase : ViewModelBase
    {
        #region Private Fields

        private string title;
        private bool isDirty;
        private string description;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="PageViewModelBase"/> class.
        /// </summary>
        /// <param name="title">Title of this page.</param>
        /// <param name="description">Description of this page.</param>
        public PageViewModelBase(string title, string description)
        {
            // Check parameters
            AssertionHelper.NotNull(title, "title");
            AssertionHelper.NotNull(title, "description");

            // Assigned through the properties. No listener can be attached yet during
            // construction, so the notifications raised here reach no one.
            Title = title;
            Description = description;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Title of this page.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Description of this page.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Indicates whether the page has unsaved changes.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                // Only a real transition raises IsDirty. Repeated configuration changes while the
                // page is already dirty therefore produce one notification.
                if (isDirty != value)
                {
                    isDirty = value;
                    RaisePropertyChanged("IsDirty");
                }
            }
        }

        /// <summary>
        /// Callback invoked after the page has been created and added to navigation service.
        /// </summary>
        public virtual void Initialize()
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Indicates whether the configuration has been changed
        /// </summary>
        /// <param name="propertyName">Name of the property to notify change for.</param>
        protected void NotifyConfigurationChanged(string propertyName)
        {
            // The named property is raised first and the page is marked dirty afterwards, so
            // bindings update before IsDirty listeners run.
            AssertionHelper.NotNull(propertyName, "propertyName");

            // Notify changed of this property
            RaisePropertyChanged(propertyName);

            // And the overall configuration
            NotifyConfigurationChanged();
        }

        /// <summary>
        /// Indicates whether the configuration has been changed.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "This is a method for use in derived classes")]
        protected virtual void NotifyConfigurationChanged()
        {
            // Any configuration change marks the page as having unsaved changes. An override that
            // does not set IsDirty leaves the page reporting no unsaved edits.
            IsDirty = true;
        }

        #endregion
    }
}
