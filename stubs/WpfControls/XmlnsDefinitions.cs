// Stand-in for the XAML namespaces of Fluent.Ribbon, FontAwesome5 and Extended.Wpf.Toolkit.
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:fluent-ribbon", "Fluent")]
[assembly: XmlnsDefinition("http://schemas.fontawesome.com/icons/", "FontAwesome5")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
