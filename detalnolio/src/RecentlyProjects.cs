/*
 * Builds a newest-first list of recent projects from two parallel string collections from
 * RecentlyOpenedManager, one of paths and one of names, paired by position. The list is rebuilt
 * when constructed and on every updateList call, and is exposed as an observable collection.
 */
using FontAwesome5;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace de.talnolio
{
    public class RecentlyProject
    {
        public string name;
        public string Path { get; }
        public RecentlyProject(string path, string name)
        {
            Path = path;
            this.name = name;
        }
        public string Name
        {
            get { return name; }
        }
    }
    public class RecentlyProjects : System.ComponentModel.INotifyPropertyChanged
    {
        private System.Collections.ObjectModel.ObservableCollection<RecentlyProject> items;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

        public RecentlyProjects()
        {
            updateList();
        }

        public System.Collections.ObjectModel.ObservableCollection<RecentlyProject> Items {
            get { return items; }
            private set {
                // Assigning the collection already held raises no notification.
                if(object.Equals(value, items)) return;
                items = value;
                OnPropertyChanged("Recently projects changed");
            }
        }

        public void updateList()
        {
            // The field is set directly rather than through Items, so a rebuild raises no
            // PropertyChanged.
            items = new System.Collections.ObjectModel.ObservableCollection<RecentlyProject>();
            System.Collections.Specialized.StringCollection p = RecentlyOpenedManager.getRecentlyPaths();
            System.Collections.Specialized.StringCollection n = RecentlyOpenedManager.getRecentlyName();

            foreach (string item in p)
            {
                // Inserting at index 0 reverses stored order: paths A, B, C list as C, B, A. The
                // name comes from the position of the path's first occurrence, so the name
                // collection must be at least as long.
                items.Insert(0, new RecentlyProject(item, n[p.IndexOf(item)]));
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
