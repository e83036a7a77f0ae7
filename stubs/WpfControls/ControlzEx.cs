// Stand-in for ControlzEx's ThemeManager. Themes belong to the real control library; with this
// stand-in the program keeps WPF's own look.
using System.Windows;

namespace ControlzEx.Theming
{
    public class ThemeManager
    {
        public static ThemeManager Current { get; } = new ThemeManager();

        public void ChangeTheme(Application application, string themeName)
        {
        }
    }
}
