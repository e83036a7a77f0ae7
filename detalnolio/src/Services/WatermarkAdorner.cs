/*
 * Draws placeholder content at half opacity over a control through the WPF adorner layer. Its
 * single visual child is a ContentPresenter sized to the control, and the adorner hides whenever
 * the control is not visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using Binding = System.Windows.Data.Binding;
using ComboBox = System.Windows.Controls.ComboBox;

namespace de.talnolio.Services
{
    class WatermarkAdorner : Adorner
    {
        private readonly ContentPresenter contentPresenter;
        public WatermarkAdorner(UIElement adornedElement, object watermark) : base(adornedElement)
        {
            // Hit testing is off so clicks and focus reach the control underneath.
            IsHitTestVisible = false;

            // Left and top margin equal the control's margin plus padding, so the watermark starts
            // where the control's own content would.
            contentPresenter = new ContentPresenter { Content = watermark, Opacity = 0.5, Margin = new Thickness(Control.Margin.Left + Control.Padding.Left, Control.Margin.Top + Control.Padding.Top, 0, 0) };

            // Lists and other items controls get the watermark centred; a ComboBox keeps the
            // top-left placement.
            if (Control is ItemsControl && !(Control is ComboBox))
            {
                contentPresenter.VerticalAlignment = VerticalAlignment.Center;
                contentPresenter.HorizontalAlignment = HorizontalAlignment.Center;
            }

            var binding = new Binding("IsVisible") { Source = adornedElement, Converter = new BooleanToVisibilityConverter() };
            SetBinding(VisibilityProperty, binding);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Adorning an element that is not a Control throws here, already in the constructor.
        /// </summary>
        private Control Control
        {
            get { return (Control)AdornedElement; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return contentPresenter;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            contentPresenter.Measure(Control.RenderSize);
            return Control.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
