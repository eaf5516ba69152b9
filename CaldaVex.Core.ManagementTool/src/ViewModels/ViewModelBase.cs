using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.ViewModels
{
    /// <summary>
    /// Base class for all view models found throughout the application.
    /// Provides methods and callbacks when properties are changed.
    /// </summary>
    internal abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region Public Events

        /// <summary>
        /// Callback invoked when a property in this class changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Protected methods

        /// <summary>
        /// Raises when a property has changed notifying any attached listeners.
        /// </summary>
        /// <param name="propertyName">Name of property changed (while written as C#).</param>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            AssertionHelper.NotNull(propertyName, "propertyName");

            // Copy the delegate to a local so that a handler removed on another thread between the
            // check and the call cannot cause a null reference.
            PropertyChangedEventHandler propertyChangedEventHandler = PropertyChanged;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises when a property has changed notifying any attached listeners.
        /// This method is used when it is important to indicate this change (such as in Silverlight which uses non-string names only change checks).
        /// </summary>
        /// <typeparam name="TResult">Type of the property.</typeparam>
        /// <param name="propertyExpr">Property that has been updated.</param>
        protected void RaisePropertyChanged<TResult>(Expression<Func<TResult>> propertyExpr)
        {
            // Precondition check
            AssertionHelper.NotNull(propertyExpr, "propertyExpr");

            // Do not raise an event if there is no property change handler
            if (PropertyChanged == null)
            {
                // Returns before the expression is inspected. A malformed expression therefore
                // only throws when someone is listening.
                return;
            }

            // Get the property expression
            MemberExpression propertyMemberExpression = propertyExpr.Body as MemberExpression;
            if (propertyMemberExpression == null)
            {
                throw new ArgumentException("The specified expression must be a lambda property accessor e.g. () => this.SomeProperty");
            }

            // Get the accessor being expressed (throw argument exception if not present)
            ConstantExpression accessorConstantExpression = propertyMemberExpression.Expression as ConstantExpression;
            // The member must be accessed directly on a captured constant, as in () =>
            // this.SomeProperty. Deeper paths such as () => A.B.C are rejected.
            if (accessorConstantExpression == null)
            {
                throw new ArgumentException("The content of the lambda expression must be a property accessor e.g. this.SomeProperty");
            }

            // Notify that this property has changed
            PropertyChanged(this, new PropertyChangedEventArgs(propertyMemberExpression.Member.Name));
        }

        #endregion
    }
}
