// Stand-in for the WPF Toolkit's AutoCompleteBox (System.Windows.Controls.Input.Toolkit), which no package registry
// here serves. It keeps only what the management tool's Active Directory view uses: the Text it edits, the
// ItemsSource it suggests from, the Populating event it raises as the user types (cancelled by a handler that fills
// the items later) and PopulateComplete, which shows the suggestions. Written from those callers.
using System.Collections;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace System.Windows.Controls
{
    /// <summary>
    /// Data of the <see cref="AutoCompleteBox.Populating"/> event.
    /// </summary>
    public sealed class PopulatingEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether the box waits for <see cref="AutoCompleteBox.PopulateComplete"/>
        /// instead of showing its items at once.
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// A text box that suggests items in a drop-down as the user types; choosing one sets the text.
    /// </summary>
    public class AutoCompleteBox : UserControl
    {
        /// <summary>
        /// Identifies the <see cref="Text"/> property, which binds two-way by default.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(AutoCompleteBox),
                                        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Identifies the <see cref="ItemsSource"/> property.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(AutoCompleteBox));

        private readonly TextBox textBox;
        private readonly ListBox listBox;
        private readonly Popup popup;
        private bool choosing;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoCompleteBox"/> class.
        /// </summary>
        public AutoCompleteBox()
        {
            textBox = new TextBox();
            textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(Text)) { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            textBox.TextChanged += OnTextBoxTextChanged;
            textBox.PreviewKeyDown += OnTextBoxPreviewKeyDown;

            listBox = new ListBox { MaxHeight = 200 };
            listBox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ItemsSource)) { Source = this });
            listBox.PreviewMouseLeftButtonUp += (sender, eventArgs) => Choose();
            listBox.KeyDown += OnListBoxKeyDown;

            popup = new Popup { Child = listBox, PlacementTarget = textBox, Placement = PlacementMode.Bottom, StaysOpen = false };
            popup.SetBinding(FrameworkElement.MinWidthProperty, new Binding(nameof(ActualWidth)) { Source = textBox });

            var panel = new Grid();
            panel.Children.Add(textBox);
            panel.Children.Add(popup);
            Content = panel;
        }

        /// <summary>
        /// Occurs when the user changes the text, before the suggestions are shown.
        /// </summary>
        public event EventHandler<PopulatingEventArgs> Populating;

        /// <summary>
        /// Gets or sets the text in the box.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the items suggested in the drop-down.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Shows the current items in the drop-down, if there are any; called after a cancelled <see cref="Populating"/>.
        /// </summary>
        public void PopulateComplete()
        {
            popup.IsOpen = textBox.IsKeyboardFocusWithin && !listBox.Items.IsEmpty;
        }

        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs eventArgs)
        {
            // Only what the user types asks for suggestions; a bound value or a chosen item does not. The event is raised
            // once the typed text has reached the bindings.
            if (choosing || !textBox.IsKeyboardFocusWithin) return;

            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                var populatingEventArgs = new PopulatingEventArgs();
                Populating?.Invoke(this, populatingEventArgs);
                if (!populatingEventArgs.Cancel) PopulateComplete();
            }));
        }

        private void OnTextBoxPreviewKeyDown(object sender, KeyEventArgs eventArgs)
        {
            if (eventArgs.Key == Key.Down && popup.IsOpen)
            {
                listBox.SelectedIndex = 0;
                (listBox.ItemContainerGenerator.ContainerFromIndex(0) as UIElement)?.Focus();
                eventArgs.Handled = true;
            }
            else if (eventArgs.Key == Key.Escape)
            {
                popup.IsOpen = false;
            }
        }

        private void OnListBoxKeyDown(object sender, KeyEventArgs eventArgs)
        {
            if (eventArgs.Key == Key.Enter) Choose();
            else if (eventArgs.Key == Key.Escape) popup.IsOpen = false;
        }

        private void Choose()
        {
            if (listBox.SelectedItem == null) return;

            choosing = true;
            Text = listBox.SelectedItem.ToString();
            choosing = false;
            popup.IsOpen = false;
            textBox.Focus();
            textBox.CaretIndex = textBox.Text.Length;
        }
    }
}
