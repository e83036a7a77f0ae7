/*
 * Declares a Button subtype with no members of its own.
 */
using System.Windows.Controls;

namespace de.talnolio.Controls
{
    internal class MenuButton : Button
    {
    }
}
