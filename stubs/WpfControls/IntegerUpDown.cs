// Stand-in for Extended.Wpf.Toolkit's IntegerUpDown (XAML namespace
// http://schemas.xceed.com/wpf/xaml/toolkit): a whole-number field; the arrow keys count up and down.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A bare text box with no spinner buttons and no Maximum, while the toolkit control has both.
    /// </summary>
    public class IntegerUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(IntegerUpDown));

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Minimum { get; set; } = int.MinValue;

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>
        /// Keeps the text a whole number at or above Minimum; an empty field has no value.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (Text.Trim() == "")
            {
                Value = null;
            }
            else if (int.TryParse(Text, out int number))
            {
                Value = number < Minimum ? Minimum : number;
            }
            else
            {
                Text = Value?.ToString() ?? "";
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // The step is always one here, while the toolkit control takes it from its
                // Increment property.
                int step = e.Key == Key.Up ? 1 : -1;
                Value = Value.HasValue ? (Value.Value + step < Minimum ? Minimum : Value.Value + step) : Minimum;
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntegerUpDown field = (IntegerUpDown)d;
            string text = e.NewValue?.ToString() ?? "";
            if (field.Text.Trim() != text)
            {
                field.Text = text;
            }
            field.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }
}
