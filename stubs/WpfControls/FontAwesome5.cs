// Stand-in for FontAwesome5 (XAML namespace http://schemas.fontawesome.com/icons/): the icons the
// program uses, drawn as Unicode symbols.
using System.Windows;
using System.Windows.Controls;

namespace FontAwesome5
{
    public enum EFontAwesomeIcon
    {
        None,
        Solid_Check,
        Solid_CheckCircle,
        Solid_Times
    }

    public class FontAwesome : TextBlock
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            nameof(Icon), typeof(EFontAwesomeIcon), typeof(FontAwesome),
            new PropertyMetadata(EFontAwesomeIcon.None, (d, e) => ((FontAwesome)d).Text = Symbol((EFontAwesomeIcon)e.NewValue)));

        public EFontAwesomeIcon Icon
        {
            get { return (EFontAwesomeIcon)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Gives a plain Unicode symbol in the default font, while the real control shows a glyph
        /// of the Font Awesome font.
        /// </summary>
        private static string Symbol(EFontAwesomeIcon icon)
        {
            switch (icon)
            {
                case EFontAwesomeIcon.Solid_Check: return "\u2714";
                case EFontAwesomeIcon.Solid_CheckCircle: return "\u2705";
                case EFontAwesomeIcon.Solid_Times: return "\u2716";
                default: return "";
            }
        }
    }

    /// <summary>
    /// Only text here, while the real SvgAwesome draws the icon as a vector path.
    /// </summary>
    public class SvgAwesome : FontAwesome
    {
    }
}
