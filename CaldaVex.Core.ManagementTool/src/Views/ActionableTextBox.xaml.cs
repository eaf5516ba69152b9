/*
 * A WPF control that has no behaviour in code: it only exposes three dependency properties (button
 * content, text and a command) for a template from the style keyed by its type to bind to. The CLR
 * properties are plain wrappers over GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CaldaVex.Core.ManagementTool.Views
{
    internal class ActionableTextBox : Control
    {
        #region Public fields
        /// <summary>
        /// A change to the button content makes the parent re-measure and the control redraw,
        /// because the new content can change its size.
        /// </summary>
        public static readonly DependencyProperty ActionButtonContentProperty =
            DependencyProperty.Register(nameof(ActionButtonContent),
                                        typeof(object),
                                        typeof(ActionableTextBox),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// BindsTwoWayByDefault means a binding to Text writes edits back to its source even
        /// without Mode=TwoWay in the markup.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text),
                                        typeof(string),
                                        typeof(ActionableTextBox),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// No metadata options are set, so swapping the command triggers no layout or render pass.
        /// </summary>
        public static readonly DependencyProperty ActionCommandProperty =
            DependencyProperty.Register(nameof(ActionCommand),
                                        typeof(ICommand),
                                        typeof(ActionableTextBox),
                                        new FrameworkPropertyMetadata(null));
        #endregion
        #region Construction
        static ActionableTextBox()
        {
            // This makes WPF look up a style keyed by ActionableTextBox rather than by the base
            // Control, so the control gets its own template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ActionableTextBox),
                                                     new FrameworkPropertyMetadata(typeof(ActionableTextBox)));
        }
        #endregion
        #region Public properties
        #region Data
        public object ActionButtonContent
        {
            get { return GetValue(ActionButtonContentProperty); }
            set { SetValue(ActionButtonContentProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ICommand ActionCommand
        {
            get { return (ICommand)GetValue(ActionCommandProperty); }
            set { SetValue(ActionCommandProperty, value); }
        }
        #endregion
        #endregion
    }
}
