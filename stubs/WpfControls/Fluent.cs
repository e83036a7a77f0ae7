// Stand-in for Fluent.Ribbon (XAML namespace urn:fluent-ribbon): the ribbon, its tabs, groups,
// buttons, check boxes and application menu, as plain WPF controls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Fluent
{
    public class RibbonWindow : Window
    {
    }

    /// <summary>
    /// The tabs; the application menu stands in a menu bar on the first tab's header, and the
    /// window opens on the tab after it, the first of the XAML's tabs.
    /// </summary>
    public class Ribbon : TabControl
    {
        private object menu;

        public object Menu
        {
            get { return menu; }
            set
            {
                menu = value;
                System.Windows.Controls.Menu bar = new System.Windows.Controls.Menu();
                bar.Items.Add(value);
                Items.Insert(0, new TabItem { Header = bar });
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (menu != null && Items.Count > 1)
            {
                SelectedIndex = 1;
            }
        }
    }

    /// <summary>
    /// The file menu; its right pane follows the menu's entries.
    /// </summary>
    public class ApplicationMenu : System.Windows.Controls.MenuItem
    {
        public object RightPaneContent { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (RightPaneContent != null)
            {
                Items.Add(RightPaneContent);
            }
        }
    }

    public class MenuItem : System.Windows.Controls.MenuItem
    {
    }

    /// <summary>
    /// A tab whose groups stand side by side.
    /// </summary>
    [ContentProperty(nameof(Groups))]
    public class RibbonTabItem : TabItem
    {
        private readonly StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonTabItem()
        {
            Content = panel;
        }

        public UIElementCollection Groups
        {
            get { return panel.Children; }
        }
    }

    /// <summary>
    /// A titled group whose controls stand side by side.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class RibbonGroupBox : GroupBox
    {
        private readonly StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonGroupBox()
        {
            Content = panel;
        }

        public UIElementCollection Items
        {
            get { return panel.Children; }
        }
    }

    public class Button : System.Windows.Controls.Button
    {
        public object Header
        {
            get { return Content; }
            set { Content = value; }
        }
    }

    public class CheckBox : System.Windows.Controls.CheckBox
    {
        public object Header
        {
            get { return Content; }
            set { Content = value; }
        }
    }
}
