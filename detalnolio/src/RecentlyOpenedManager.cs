/*
 * Keeps recently opened projects in the application settings as two parallel string collections,
 * paths and names, matched by index. Adding a project drops a matching path, appends the new
 * entry, keeps at most five and saves; the getters create and save empty collections when the
 * settings hold none.
 */
using System.Collections.Specialized;

namespace de.talnolio
{
    class RecentlyOpenedManager
    {
        public static void addOpenedProject(string path, string name)
        {
            // These are used without the null check the getters make, so a null setting throws
            // here.
            StringCollection names = Properties.Settings.Default.recentlyOpenedName;
            StringCollection paths = Properties.Settings.Default.recentlyOpenedPath;
            for (int i = 0; i < paths.Count; i++)
            {
                if (paths[i] == path)
                {
                    paths.RemoveAt(i);
                    names.RemoveAt(i);
                }
            }
            paths.Add(path);
            names.Add(name);
            // With five entries, a sixth new path makes six, so index 0, the oldest, leaves both
            // lists.
            if (paths.Count > 5)
            {
                paths.RemoveAt(0);
                names.RemoveAt(0);
            }
            Properties.Settings.Default.recentlyOpenedName = names;
            Properties.Settings.Default.recentlyOpenedPath = paths;
            Properties.Settings.Default.Save();
        }

        public static StringCollection getRecentlyName()
        {
            if(Properties.Settings.Default.recentlyOpenedName == null)
            {
                Properties.Settings.Default.recentlyOpenedName = new StringCollection();
                Properties.Settings.Default.Save();
            }
            return Properties.Settings.Default.recentlyOpenedName;
        }

        public static StringCollection getRecentlyPaths()
        {
            if (Properties.Settings.Default.recentlyOpenedPath == null)
            {
                Properties.Settings.Default.recentlyOpenedPath = new StringCollection();
                Properties.Settings.Default.Save();
            }
            return Properties.Settings.Default.recentlyOpenedPath;
        }
    }
}
