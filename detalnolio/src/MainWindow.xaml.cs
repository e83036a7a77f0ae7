/*
 * Main window of a desktop editor for NFC tag projects. Seven category views (URL, text, vCard,
 * MIME, binary, multi-record, DNA) each keep their tags in a view model's BindingList, and
 * setActiveControl swaps one view into the content area. Load, Save and SaveAs move those lists to
 * and from one NFCProject through ProjectSaverLoader and keep the current path in the settings.
 * Start arguments, and lines that later instances send over a named pipe, either load a project,
 * register the link protocol or add a tag taken from a link. The fields selectedTag,
 * activeControl, saveFilePath and dataHasChanged, together with each view's HasChanged flag, drive
 * the ribbon actions and the save prompt on close.
 */
using Microsoft.Win32;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using de.talnolio.Controls;
using de.talnolio.Model;
using de.talnolio.Services;
using Application = System.Windows.Application;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = Fluent.MenuItem;
using MessageBox = System.Windows.MessageBox;

namespace de.talnolio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Suffix that UpdateTitle appends to the project name in the window title.
        /// </summary>
        private static string AppName = "TALNOLIO Writer";
        /// <summary>
        /// Start view that shows the tag history. It is created in the constructor after
        /// InitializeComponent. Its selection event goes to OnHistoryTagSelected, and UpdateHistory
        /// refills its list.
        /// </summary>
        private readonly HomeControl homeControl;
        /// <summary>
        /// View currently shown in mainContent. The delete, copy and edit ribbon actions pass their
        /// work to it based on its runtime type.
        /// </summary>
        private UserControl activeControl;

        /// <summary>
        /// Each category view lives as long as the window. Load, NewProject and ProcessURLHandler
        /// replace the Tags lists of their view models as a whole.
        /// </summary>
        private readonly TextControl textControl = new TextControl();
        private readonly URLControl urlControl = new URLControl();
        private readonly VCardControl vCardControl = new VCardControl();
        private readonly MimeTypeControl mimeControl = new MimeTypeControl();
        private readonly BinaryControl binaryControl = new BinaryControl();
        private readonly MultiControl multiControl = new MultiControl();
        private readonly DNAControl dnaControl = new DNAControl();
        /// <summary>
        /// Set by write, delete, copy, new, edit and link actions. Only a successful Save clears
        /// it. Together with the views' HasChanged flags it decides whether closing asks to save.
        /// </summary>
        private bool dataHasChanged;
        /// <summary>
        /// Set by the views' selection events and cleared by the category buttons. Write, delete,
        /// copy and edit refuse to act while it is null. Its runtime type decides which category
        /// list goes to the write dialog.
        /// </summary>
        private BaseTag selectedTag;
        /// <summary>
        /// Null means the project has no file yet, so Save asks for one. Load, SaveAs and
        /// LoadProjectButton set it, and NewProject clears it.
        /// </summary>
        private string saveFilePath;
        /// <summary>
        /// Holds the classification of a line received over the pipe. PreProcessArguments writes it
        /// and ProcessArguments reads it. It is separate from App.ProjArg, which the constructor
        /// reads at start.
        /// </summary>
        private static string ProjArg;
        /// <summary>
        /// URL-decoded link parameters. PreProcessArguments fills them only for lines that contain
        /// the protocol name.
        /// </summary>
        private static List<string> Parameters;
        /// <summary>
        /// True while a write dialog opened by this window is showing. ProcessURLHandler reads it
        /// to close that dialog before it opens a new one.
        /// </summary>
        public static bool writeDialogIsActive = false;

        [System.ComponentModel.Browsable(true)]
        public bool UseWaitCursor { get; set; }
        /// <summary>
        /// Source of the recent-projects list. invalidateBindings refreshes it and assigns it again
        /// to RecentlyList.
        /// </summary>
        public RecentlyProjects RecentlyProjects { get; }
        /// <summary>
        /// Last write dialog that was created. It is kept so that a link that opens a write window
        /// can close the previous dialog first.
        /// </summary>
        private WriteDialog writeDialog;
        public BindingList<NFCProject> recentlyOpened = new BindingList<NFCProject>();
        /// <summary>
        /// Pipe server of the current listening round. Each round of StartServerForArgReceiving
        /// replaces it.
        /// </summary>
        public static NamedPipeServerStream server;

        public MainWindow()
        {
            try
            {
                LOG.Info("Starting TALNOLIO Writer");

                RecentlyProjects = new RecentlyProjects();
                InitializeComponent();
                // The splash screen is shown without blocking. If it throws
                // ObjectDisposedException, the error is only logged and start-up goes on.
                try
                {
                    LOG.Debug("Showing Splash Screen");
                    StartScreen startScreen = new StartScreen();
                    startScreen.Show();
                } catch (ObjectDisposedException e)
                {
                    LOG.Debug("Splashscreen disposed");
                }
                

                LOG.Debug("Initialize Components");
                // setActiveControl uses writePanel and mainContent from the XAML, so it runs only
                // after InitializeComponent. Showing the home view hides the write panel.
                homeControl = new HomeControl();
                setActiveControl(homeControl);
                homebutton.Focus();
                // A selection in any category view goes to OnTagSelected, which stores the tag and
                // refreshes the counters. Home history selections use OnHistoryTagSelected
                // instead, which also switches views.
                urlControl.ViewModel.TagSelectedEvent += OnTagSelected;
                textControl.ViewModel.TagSelectedEvent += OnTagSelected;
                vCardControl.ViewModel.TagSelectedEvent += OnTagSelected;
                mimeControl.ViewModel.TagSelectedEvent += OnTagSelected;
                binaryControl.ViewModel.TagSelectedEvent += OnTagSelected;
                multiControl.ViewModel.TagSelectedEvent += OnTagSelected;
                dnaControl.ViewModel.TagSelectedEvent += OnTagSelected;
                homeControl.TagSelectedEvent += OnHistoryTagSelected;
                // Bindings with no explicit source resolve against this window, including the
                // *Count labels that invalidateBindings refreshes.
                this.DataContext = this;

                // A left press that reaches the window starts a drag of the window through
                // Window_MouseDown.
                this.MouseLeftButtonDown += Window_MouseDown;

                // Path of the last project that was saved or loaded. Load and Save write it.
                string lastProjectPath = Properties.Settings.Default.projectPath;
                // The last project is reopened only when no argument was passed and this is not
                // the first start. A passed argument takes precedence. saveFilePath stays null
                // until Load has read a project.
                if(lastProjectPath != null && lastProjectPath.Length > 0 && App.ProjArg == "" && !Properties.Settings.Default.firststart)
                {
                    LOG.Debug("Loading last open project");
                    try
                    {
                        Load(lastProjectPath);
                    } catch (Exception e)
                    {
                        LOG.Warn("Could not load previous project.");
                    }
                    
                } 
                // App.ProjArg has three cases: the register marker, the protocol name, or anything
                // else, which is treated as a project file path.
                if(App.ProjArg != "")
                {
                    LOG.Debug("Loading project provided as parameter.");
                    try {
                        // The protocol is registered to this executable's path and confirmed to
                        // the user. Kill then ends the process at once, so the settings, mode
                        // layout, first-start dialog and pipe server below never run.
                        if(App.ProjArg==App.registerAppLink)
                        {
                            string appPath = Process.GetCurrentProcess().MainModule.FileName;
                            AppLinkHelper.RegisterURLProtocol(App.protocolName, appPath);
                            MessageBox.Show("Erfolgreiche Registrierung!\r\nBitte Anwendung neustarten oder einen Weblink nutzen.", Properties.Resources.mainWindow_AppLinkSucess, MessageBoxButton.OK, MessageBoxImage.Information);
                            Process.GetCurrentProcess().Kill();
                        }
                        else if(App.ProjArg == App.protocolName)
                        {
                            // Link parameters from the start arguments. A link judged invalid is
                            // skipped without a message.
                            URLHandlerParameter urlHandler = new URLHandlerParameter(App.Parameters);
                            if (!urlHandler.InvalidUrl)
                            {
                                ProcessURLHandler(urlHandler);
                            }
                        } else
                        {
                            // Runs after the last-project reload is skipped, because that reload
                            // needs an empty App.ProjArg. So the tags come from this file alone.
                            Load(App.ProjArg);
                        }
                        
                    } catch (Exception e)
                    {
                        LOG.Warn("Could not load project supplied as arg.");
                    }

                }

                LOG.Debug("Loading Settings");

                // The checkboxes mirror the stored write options. Their click handlers further
                // down write changes back to the settings.
                override_Tags.IsChecked = Properties.Settings.Default.overrideTags;
                writejustonce.IsChecked = Properties.Settings.Default.writejustonce;
                Lock_Tags.IsChecked = Properties.Settings.Default.writelock;

                /**Begin UI-Mode-Depend Elements**/
                //Default: everything collapsed
                urlbutton.Visibility = Visibility.Collapsed;
                mimebutton.Visibility = Visibility.Collapsed;
                binarybutton.Visibility = Visibility.Collapsed;
                vcardbutton.Visibility = Visibility.Collapsed;
                textbutton.Visibility = Visibility.Collapsed;
                multibutton.Visibility = Visibility.Collapsed;
                dnabutton.Visibility = Visibility.Collapsed;
                ImportRibbonButton.Visibility = Visibility.Collapsed;
                LicenseRibbon.Visibility = Visibility.Collapsed;

                // The three mode blocks are independent. A mode that matches none of them leaves
                // every category button, import and license collapsed and leaves the status text
                // unchanged. PUBLIC shows only URL, vCard and text.
                if (App.Mode == App.AppMode.PUBLIC)
                {
                    urlbutton.Visibility = Visibility.Visible;
                    vcardbutton.Visibility = Visibility.Visible;
                    textbutton.Visibility = Visibility.Visible;
                    MainStatus.Text = Properties.Resources.ResourceManager.GetString("mainWindow_status");
                }

                // BUSINESS adds the MIME category, Excel import and the license ribbon to the
                // PUBLIC set.
                if (App.Mode == App.AppMode.BUSINESS)
                {
                    urlbutton.Visibility = Visibility.Visible;
                    vcardbutton.Visibility = Visibility.Visible;
                    textbutton.Visibility = Visibility.Visible;
                    mimebutton.Visibility = Visibility.Visible;
                    ImportRibbonButton.Visibility = Visibility.Visible;
                    LicenseRibbon.Visibility = Visibility.Visible;
                    MainStatus.Text = Properties.Resources.ResourceManager.GetString("mainWindow_status_business");
                }

                // Both internal modes show all seven categories and import, but keep the license
                // ribbon hidden.
                if (App.Mode == App.AppMode.INTERNAL || App.Mode == App.AppMode.INTERNAL_MACHINE)
                {
                    urlbutton.Visibility = Visibility.Visible;
                    mimebutton.Visibility = Visibility.Visible;
                    binarybutton.Visibility = Visibility.Visible;
                    vcardbutton.Visibility = Visibility.Visible;
                    textbutton.Visibility = Visibility.Visible;
                    multibutton.Visibility = Visibility.Visible;
                    dnabutton.Visibility = Visibility.Visible;
                    ImportRibbonButton.Visibility = Visibility.Visible;
                    LicenseRibbon.Visibility = Visibility.Collapsed;
                    MainStatus.Text = Properties.Resources.ResourceManager.GetString("mainWindow_status_internal");

                }
                /**End UI-Mode-Depend Elements**/





            }

            catch (Exception e)
            {
                // Only stack traces are logged. The window stays open in whatever state the setup
                // reached.
                LOG.Error("Exception running app" + e.StackTrace);
                LOG.Error("Inner exception: " + e.InnerException?.StackTrace);
            }

            // Runs outside the try block above, so the first-start dialog still appears if that
            // setup threw.
            if(Properties.Settings.Default.firststart)
            {
                ShowFirstStart();
            }

            try {
                // The listener is an async void method that returns at its first await. This catch
                // therefore only sees exceptions thrown before the pool task starts.
                StartServerForArgReceiving();
            } catch(Exception e)
            {
                LOG.Error("Exception starting command server"+e.StackTrace);
            }
            

        }
        
        private void ShowFirstStart()
        {
            // The flag is stored before the dialog opens, so the dialog appears on one start only,
            // even if the app ends while it is open.
            Properties.Settings.Default.firststart = false;
            Properties.Settings.Default.Save();
            FirstStart firstStart = new FirstStart();
            // The window is disabled while the dialog runs. It is enabled again when ShowDialog
            // returns false, which is the result when the dialog closes without DialogResult true.
            IsEnabled = false;
            if (firstStart.ShowDialog() == false)
            {
                IsEnabled = true;
            }
        }

        private void OnTagSelected(object sender, BaseTag tag)
        {
            // The counters refresh first. The stored tag then becomes the target of write, delete,
            // copy and edit.
            invalidateBindings();
            selectedTag = tag;
        }

        private void OnHistoryTagSelected(object sender, BaseTag tag)
        {
            // The home history only holds URL, text, vCard and MIME tags, as UpdateHistory shows.
            // For each one the matching view is shown before SelectTag, because setActiveControl
            // calls ClearSelection, which would undo an earlier selection.
            selectedTag = tag;
            if (selectedTag is URLTag)
            {
                urlbutton.Focus();
                setActiveControl(urlControl);
                urlControl.ViewModel.SelectTag((URLTag)selectedTag);
            }
            else if (selectedTag is VCardTag)
            {
                vcardbutton.Focus();
                setActiveControl(vCardControl);
                vCardControl.ViewModel.SelectTag((VCardTag)selectedTag);
            }
            else if (selectedTag is TextTag)
            {
                textbutton.Focus();
                setActiveControl(textControl);
                textControl.ViewModel.SelectTag((TextTag)selectedTag);
            }
            else if (selectedTag is MimeTypeTag)
            {
                mimebutton.Focus();
                setActiveControl(mimeControl);
                mimeControl.ViewModel.SelectTag((MimeTypeTag)selectedTag);
            }

            // DNA is tested in a separate if after the chain. A tag of any other type is stored
            // without changing the view.
            if (selectedTag is DNATag)
            {
                dnabutton.Focus();
                setActiveControl(dnaControl);
                dnaControl.ViewModel.SelectTag((DNATag)selectedTag);
            }

        }

        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down. The button state and the changed button
            // are both checked before it is called.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
                if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        private void urlbutton_Click(object sender, RoutedEventArgs e)
        {
            setActiveControl(urlControl);
            // Each category button drops the stored selection, so a tag from the previous view is
            // not written, deleted or copied by mistake.
            selectedTag = null;
        }

        private void textbutton_Click(object sender, RoutedEventArgs e)
        {
            setActiveControl(textControl);
            selectedTag = null;
        }

        private void vcardbutton_Click(object sender, RoutedEventArgs e)
        {
            setActiveControl(vCardControl);
            selectedTag = null;
        }

        private void Mimebutton_OnClick(object sender, RoutedEventArgs e)
        {
            setActiveControl(mimeControl);
            selectedTag = null;
        }

        private void Binarybutton_OnClick(object sender, RoutedEventArgs e)
        {
            setActiveControl(binaryControl);
            selectedTag = null;
        }

        private void Multibutton_OnClick(object sender, RoutedEventArgs e)
        {
            setActiveControl(multiControl);
            selectedTag = null;
        }

        private void DnaButton_OnClick(object sender, RoutedEventArgs e)
        {
            setActiveControl(dnaControl);
            selectedTag = null;
        }

        private void setActiveControl(UserControl control)
        {
            // The write panel shows only for category views and is hidden for home.
            if (control is HomeControl)
            {
                deactivateWriteView();
            }
            else
            {
                activateWriteView();
            }

            // A category view loses its old row selection when it is shown. This matches the
            // callers, which reset selectedTag or select a tag afterwards.
            if (control is ITagControl)
            {
                ((ITagControl)control).ClearSelection();
            }

            // mainContent displays the same instance every time, so a view keeps its state between
            // switches.
            activeControl = control;
            mainContent.Content = activeControl;
        }

        private void Homebutton_OnClick(object sender, RoutedEventArgs e)
        {
            setActiveControl(homeControl);
        }

        private void activateWriteView()
        {
            // Does nothing while writePanel is null.
            if (writePanel != null)
            {
                writePanel.Visibility = Visibility.Visible;
            }
        }


        private void deactivateWriteView()
        {
            if (writePanel != null)
            {
                writePanel.Visibility = Visibility.Hidden;
            }
        }

        private void WriteButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (selectedTag != null)
            {
                // The window stays disabled while the modal write dialog is open.
                IsEnabled = false;
                writeDialogIsActive = true;
                // The dialog receives every tag of the selected tag's category, not only the
                // selected one. With three URL tags and one selected, all three are passed, along
                // with the selected tag.
                BindingList<BaseTag> listOfTags = new BindingList<BaseTag>();
                if (selectedTag is URLTag)
                {
                    foreach (URLTag tag in urlControl.ViewModel.Tags)
                    {
                        listOfTags.Add(tag);
                    }
                }

                if (selectedTag is TextTag)
                {
                    foreach (TextTag tag in textControl.ViewModel.Tags)
                    {
                        listOfTags.Add(tag);
                    }
                }

                if (selectedTag is VCardTag)
                {
                    foreach (VCardTag tag in vCardControl.ViewModel.Tags)
                    {
                        listOfTags.Add(tag);
                    }
                }

                if (selectedTag is MimeTypeTag)
                {
                    foreach (MimeTypeTag tag in mimeControl.ViewModel.Tags)
                    {
                        listOfTags.Add(tag);
                    }
                }

                if (selectedTag is BinaryTag)
                {
                    foreach (BinaryTag tag in binaryControl.ViewModel.Tags)
                    {
                        listOfTags.Add(tag);
                    }
                }

                if (selectedTag is MultiNdefTag)
                {
                    foreach (MultiNdefTag tag in multiControl.ViewModel.Tags)
                    {
                        listOfTags.Add(tag);
                    }

                }

                if (selectedTag is DNATag)
                {
                    foreach (DNATag tag in dnaControl.ViewModel.Tags)
                    {
                        listOfTags.Add(tag);
                    }
                }

                // ShowDialog blocks until the dialog closes. A false result clears the active flag
                // and enables the window again.
                writeDialog = new WriteDialog(this, listOfTags, selectedTag);
                if (writeDialog.ShowDialog() == false)
                {
                    writeDialogIsActive = false;
                    IsEnabled = true;
                }

                // Afterwards the checkboxes read the settings again, the project counts as
                // changed, and the home history is rebuilt from the current lists.
                override_Tags.IsChecked = Properties.Settings.Default.overrideTags;
                writejustonce.IsChecked = Properties.Settings.Default.writejustonce;
                Lock_Tags.IsChecked = Properties.Settings.Default.writelock;
                dataHasChanged = true;
                UpdateHistory();
            }
            else
            {
                showNoTagSelectedDialog();
            }
        }

        #region Project save & load
        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled and FileName stays empty.
        /// The filter offers only .nfcproj files.
        /// </summary>
        private string FileSaveDialog()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "NFC projectfile|*.nfcproj";
            saveFileDialog.Title = Properties.Resources.mainWIndow_saveDialog;
            saveFileDialog.ShowDialog();
            if (saveFileDialog.FileName != "")
            {
                return saveFileDialog.FileName;
            }
            return null;
        }

        /// <summary>
        /// Same pattern as FileSaveDialog: a cancelled dialog yields null. The title reuses the
        /// save-dialog resource string.
        /// </summary>
        private string OpenFileDialog()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "NFC projectfile|*.nfcproj";
            openFileDialog.Title = Properties.Resources.mainWIndow_saveDialog;
            openFileDialog.ShowDialog();
            if (openFileDialog.FileName != "")
            {
                return openFileDialog.FileName;
            }
            return null;
        }

        /// <summary>
        /// Saves only when a file path already exists, so it never opens a file dialog. The task
        /// Save returns is not awaited here.
        /// </summary>
        public void SaveWriteProgress()
        {
            LOG.Info("Saving write progress");
            if (saveFilePath is not null)
            {
                Save();
            }
        }

        /// <summary>
        /// A null path asks for a file name; cancelling restores the cursor and saves nothing. The
        /// stored path is written to the settings so the next start reopens this project. After
        /// that, every change flag is cleared. A file that cannot be written is reported, keeps
        /// the change flags and returns false.
        /// </summary>
        private async Task<bool> Save()
        {
            // Every cursor change is routed through the application dispatcher.
            Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Wait);
            if (saveFilePath is null)
            {
                saveFilePath = FileSaveDialog();
                if (saveFilePath is null)
                {
                    Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = null);
                    // Cancelling the file dialog counts as success. On close this lets the window
                    // shut without saving.
                    return true;
                }
            }
            // An empty stored path also asks for a file name.
            if (saveFilePath.Equals(""))
            {
                saveFilePath = FileSaveDialog();
            }

            // ToList puts each view's current tags into a new list for the project.
            NFCProject project = new NFCProject();
            project.urlTags = urlControl.ViewModel.Tags.ToList();
            project.textTags = textControl.ViewModel.Tags.ToList();
            project.mimeTypeTags = mimeControl.ViewModel.Tags.ToList();
            project.vcardTags = vCardControl.ViewModel.Tags.ToList();
            project.binaryTags = binaryControl.ViewModel.Tags.ToList();
            project.multiTags = multiControl.ViewModel.Tags.ToList();
            project.dnaTags = dnaControl.ViewModel.Tags.ToList();
            // saveProject returns false when the file cannot be written. In that case the settings
            // path and the change flags stay as they were.
            if (!ProjectSaverLoader.saveProject(saveFilePath, project))
            {
                Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = null);
                ShowSaveFailed(saveFilePath);
                return false;
            }
            // Storing the path lets the constructor reopen this project on the next start.
            Properties.Settings.Default.projectPath = saveFilePath;
            Properties.Settings.Default.Save();
            dataHasChanged = false;
            urlControl.ViewModel.HasChanged = false;
            textControl.ViewModel.HasChanged = false;
            mimeControl.ViewModel.HasChanged = false;
            vCardControl.ViewModel.HasChanged = false;
            binaryControl.ViewModel.HasChanged = false;
            multiControl.ViewModel.HasChanged = false;
            dnaControl.ViewModel.HasChanged = false;
            Mouse.OverrideCursor = null;
            Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = null);
            return true;

        }

        /// <summary>
        /// Tells the user that the project file could not be written.
        /// </summary>
        private void ShowSaveFailed(string path)
        {
            MessageBox.Show("Projektdatei " + path + " konnte nicht gespeichert werden.", Properties.Resources.mainWindow_PathError, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private async Task SaveAs()
        {
            // Unlike Save, this always asks for a path, even when the project already has one.
            // Cancelling leaves saveFilePath untouched and writes nothing.
            Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Wait);
            UseWaitCursor = true;
            string path = FileSaveDialog();
            if (path is not null)
            {
                saveFilePath = path;
                NFCProject project = new NFCProject();
                project.urlTags = urlControl.ViewModel.Tags.ToList();
                project.textTags = textControl.ViewModel.Tags.ToList();
                project.mimeTypeTags = mimeControl.ViewModel.Tags.ToList();
                project.vcardTags = vCardControl.ViewModel.Tags.ToList();
                project.binaryTags = binaryControl.ViewModel.Tags.ToList();
                project.multiTags = multiControl.ViewModel.Tags.ToList();
                project.dnaTags = dnaControl.ViewModel.Tags.ToList();
                // A file that cannot be written is reported and not loaded, so the views keep
                // their tags.
                if (ProjectSaverLoader.saveProject(saveFilePath, project))
                {
                    // Reloading the written file updates the title, the recent list, the settings
                    // path and every view from the saved file.
                    Load(path);
                }
                else
                {
                    ShowSaveFailed(saveFilePath);
                }
            }
            Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = null);
        }

        /// <summary>
        /// loadProject returns null when the file cannot be read, and then only a message is shown.
        /// A loaded project becomes saveFilePath, so Save writes to the loaded file.
        /// </summary>
        private async Task Load(string filepath)
        {
            Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Wait);
            UseWaitCursor = true;
            LOG.Debug("Loading project from file: " + filepath);
            NFCProject project = ProjectSaverLoader.loadProject(filepath);
            if (project != null)
            {
                // DirectoryInfo.Name gives the last path segment. For example, C:\p\Shop.nfcproj
                // becomes "Shop.nfcproj", and the replace then leaves "Shop".
                String prjName = (new DirectoryInfo(filepath)).Name;
                prjName = prjName.Replace(".nfcproj", "");
                UpdateTitle(prjName);
                project.name = prjName;
                // The project is added to the recently opened list under this name.
                RecentlyOpenedManager.addOpenedProject(filepath, prjName);

                // A BindingList built from an IList wraps that list, so later edits in the views
                // change the project's lists.
                urlControl.ViewModel.Tags = new BindingList<URLTag>(project.urlTags);
                textControl.ViewModel.Tags = new BindingList<TextTag>(project.textTags);
                mimeControl.ViewModel.Tags = new BindingList<MimeTypeTag>(project.mimeTypeTags);
                vCardControl.ViewModel.Tags = new BindingList<VCardTag>(project.vcardTags);
                binaryControl.ViewModel.Tags = new BindingList<BinaryTag>(project.binaryTags);
                multiControl.ViewModel.Tags = new BindingList<MultiNdefTag>(project.multiTags);
                dnaControl.ViewModel.Tags = new BindingList<DNATag>(project.dnaTags);
                // Every view rebuilds its grid from the new lists. For text, the initializer sits
                // on the view model.
                homeControl.InitializeList();
                urlControl.InitializeGridAndList();
                textControl.ViewModel.InitializeGridAndList();
                mimeControl.InitializeGridAndList();
                vCardControl.InitializeGridAndList();
                binaryControl.InitializeGridAndList();
                multiControl.InitializeGridAndList();
                dnaControl.InitializeGridAndList();
                // The home history is rebuilt only after all lists have been replaced, so it shows
                // the loaded project.
                UpdateHistory();
                // saveFilePath is set only after a successful read, so Ctrl+S writes back to this
                // file.
                saveFilePath = filepath;
                Properties.Settings.Default.projectPath = filepath;
                Properties.Settings.Default.Save();
                // The counters and the recent-projects menu are refreshed last, after the lists
                // have changed.
                invalidateBindings();
            }
            else
            {
                MessageBox.Show("Projektdatei " + filepath + " wurde nicht gefunden.", Properties.Resources.mainWindow_PathError, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = null);
        }
        #endregion

        private void PreProcessArguments(String url)
        {

            // The checks run in a fixed order and the first match wins: project file name, then
            // register marker, then protocol name. A line that matches none leaves ProjArg and
            // Parameters as they were.
            if (url.Contains(App.PROJECT_FN))
            {
                ProjArg = url;
                return;
            }

            if (url.Contains(App.registerAppLink))
            {
                ProjArg = App.registerAppLink;
                return;
            }

            if (url.Contains(App.protocolName))
            {
                ProjArg = App.protocolName;
                // Assumes the protocol name sits at the start of the line. The name and
                // App.REMOVECOLON further characters are cut off. A line no longer than that
                // leaves no parameters.
                string urlHandlerArgs = url.Remove(0, Math.Min(url.Length, App.protocolName.Length + App.REMOVECOLON));
                // What remains is split at each "&" and every piece is URL-decoded. For example,
                // "a%20b&c" gives the two parameters "a b" and "c".
                string[] args = urlHandlerArgs.Split("&");
                Parameters = new List<string>();
                foreach (string arg in args)
                {
                    Parameters.Add(HttpUtility.UrlDecode(arg));
                }
            }

        }

        private void ProcessArguments()
        {
            LOG.Debug("Loading project provided as parameter.");
            try
            {
                // Unlike the start path in the constructor, registration here shows no message and
                // leaves the process running.
                if (ProjArg == App.registerAppLink)
                {
                    LOG.Debug("Register App-Link");
                    string appPath = Process.GetCurrentProcess().MainModule.FileName;
                    AppLinkHelper.RegisterURLProtocol(App.protocolName, appPath);
                }
                else if (ProjArg == App.protocolName)
                {
                    LOG.Debug("Processing URL-Handler");
                    URLHandlerParameter urlHandler = new URLHandlerParameter(Parameters);
                    // A link judged invalid is ignored, just as at start.
                    if (!urlHandler.InvalidUrl)
                    {
                        ProcessURLHandler(urlHandler);
                    }
                } else
                {
                    LOG.Debug("Loading project");
                    // Any other value of ProjArg is treated as a project path. The task is not
                    // awaited.
                    Load(ProjArg);
                }
            }
            catch (Exception)
            {
                LOG.Warn("Could not load project supplied as arg.");
            }
        }

        /// <summary>
        /// Listens on a named pipe for lines sent by another app instance. Each accepted client is
        /// read line by line until it disconnects; after that the method calls itself again, so a
        /// later instance can connect. The pipe is read on a pool thread; each line is handled on
        /// the UI thread through the window's dispatcher.
        /// </summary>
        private async void StartServerForArgReceiving()
        {
            LOG.Debug("Start Server");
            await Task.Factory.StartNew(() =>
            {

                LOG.Debug("Try to start server for args passing.");
                try
                {
                    // The pipe allows one server instance, and CurrentUserOnly limits clients to
                    // the same user account.
                    server = new NamedPipeServerStream(App.PIPE_NAME, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.CurrentUserOnly);
                } catch(Exception e)
                {
                    LOG.Debug("EXCEPTION: ", e);
                }
               
                LOG.Debug("start server was successfull");
                
                // Blocks the pool thread until another instance connects.
                server.WaitForConnection();
                LOG.Debug("WaitForConnection was successfull");
                StreamReader reader = new StreamReader(server);
                StreamWriter writer = new StreamWriter(server);
                // ReadLine returns null when the stream ends. Null lines are skipped, and the loop
                // ends once the client has disconnected.
                while (server.IsConnected)
                {
                    string line = reader.ReadLine();
                    LOG.Debug("Line", line);
                    if(line!=null)
                    {
                        LOG.Debug("Process args from server");
                        // Invoke blocks the reading thread until the line has been handled on the
                        // UI thread, so lines are processed one at a time and in order.
                        Dispatcher.Invoke(() =>
                        {
                            PreProcessArguments(line);
                            ProcessArguments();
                        });
                    }
                }
                server.Close();
                LOG.Debug("Server finished");
                server.Close();
            });

            // The next round starts on a new server. The recursive call returns at its own first
            // await, so the call stack does not grow with each round.
            StartServerForArgReceiving();
        }


        /// <summary>
        /// Collects all tags of the link's category for the write dialog. The new tag was appended
        /// last, so the loop leaves selectedTag on it. It is started on the UI thread and continues
        /// there after the delay, so the ribbon and the history are updated after the dialog.
        /// </summary>
        private async Task ShowDelayedWriteWindow(URLHandlerParameter urlHandler)
        {
            // ProcessURLHandler queued its view switch with BeginInvoke before calling this
            // method, so that switch runs before the code here resumes.
            await Task.Delay(1000);
            writeDialogIsActive = true;
            BindingList<BaseTag> listOfTags = new BindingList<BaseTag>();
            // A dialog opens only for URL, text and MIME links. For any other type none opens, yet
            // the settings are still read again and the project still counts as changed.
            if (urlHandler.tagType == BaseTag.TagType.URL)
            {
                foreach (URLTag tag in urlControl.ViewModel.Tags)
                {
                    listOfTags.Add(tag);
                    selectedTag = tag;
                }
                // On the UI thread, Dispatcher.Invoke runs the delegate directly. ShowDialog then
                // blocks here until the dialog closes.
                Dispatcher.Invoke(() => {
                    writeDialog = new WriteDialog(this, listOfTags, selectedTag);
                    if (writeDialog.ShowDialog() == false)
                    {
                        writeDialogIsActive = false;
                        IsEnabled = true;
                    }
                });
            }

            if (urlHandler.tagType == BaseTag.TagType.TEXT)
            {
                foreach (TextTag tag in textControl.ViewModel.Tags)
                {
                    listOfTags.Add(tag);
                    selectedTag = tag;
                }
                Dispatcher.Invoke(() => {
                    writeDialog = new WriteDialog(this, listOfTags, selectedTag);
                    if (writeDialog.ShowDialog() == false)
                    {
                        writeDialogIsActive = false;
                        IsEnabled = true;
                    }
                });

            }

            if (urlHandler.tagType == BaseTag.TagType.MIMETYPE)
            {
                foreach (MimeTypeTag tag in mimeControl.ViewModel.Tags)
                {
                    listOfTags.Add(tag);
                    selectedTag = tag;
                }
                Dispatcher.Invoke(() => {
                    writeDialog = new WriteDialog(this, listOfTags, selectedTag);
                    if (writeDialog.ShowDialog() == false)
                    {
                        writeDialogIsActive = false;
                        IsEnabled = true;
                    }
                });
            }

            // The write dialog may have changed the stored options, so the checkboxes read them
            // again.
            override_Tags.IsChecked = Properties.Settings.Default.overrideTags;
            writejustonce.IsChecked = Properties.Settings.Default.writejustonce;
            Lock_Tags.IsChecked = Properties.Settings.Default.writelock;
            dataHasChanged = true;
            UpdateHistory();
        }

        /// <summary>
        /// Adds one tag built from the link to its category and queues the view switch on the
        /// dispatcher. It runs on the UI thread, where Dispatcher.Invoke adds the tag at once. MIME
        /// tags are accepted only outside PUBLIC mode.
        /// </summary>
        private async void ProcessURLHandler(URLHandlerParameter urlHandler)
        {
            if (urlHandler.tagType == BaseTag.TagType.URL)
            {
                // The link content becomes the tag's value.
                URLTag tag = new URLTag(urlHandler.content);
                BindingList<URLTag> tags = urlControl.ViewModel.Tags;
                // Invoke runs the add on the dispatcher thread before the next line continues.
                Dispatcher.Invoke(() => tags.Add(tag));
                // The view model gets a new BindingList over the same tags. With three tags before
                // the link, it now holds four.
                urlControl.ViewModel.Tags = new BindingList<URLTag>(tags);

                // BeginInvoke only queues the grid rebuild and view switch. They run after this
                // handler and the pipe line's dispatcher call return.
                Dispatcher.BeginInvoke(new Action(() => {
                    urlControl.InitializeGridAndList();
                    urlbutton.Focus();
                    setActiveControl(urlControl);
                }));
            }
            else if (urlHandler.tagType == BaseTag.TagType.TEXT)
            {
                TextTag tag = new TextTag(urlHandler.content);
                BindingList<TextTag> tags = textControl.ViewModel.Tags;
                Dispatcher.Invoke(() => tags.Add(tag));
                textControl.ViewModel.Tags = new BindingList<TextTag>(tags);

                Dispatcher.BeginInvoke(new Action(() => {
                    textControl.InitializeGridAndList();
                    textbutton.Focus();
                    setActiveControl(textControl);
                }));
            }
            else if (urlHandler.tagType == BaseTag.TagType.MIMETYPE && App.Mode != App.AppMode.PUBLIC)
            {
                // MIME tags take the type and content from the link, with an empty label.
                MimeTypeTag tag = new MimeTypeTag(urlHandler.type, urlHandler.content, "");
                BindingList<MimeTypeTag> tags = mimeControl.ViewModel.Tags;
                Dispatcher.Invoke(() => tags.Add(tag));
                mimeControl.ViewModel.Tags = new BindingList<MimeTypeTag>(tags);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    mimeControl.InitializeGridAndList();
                    mimebutton.Focus();
                    setActiveControl(mimeControl);
                }));
            }
            if (urlHandler.OpenWriteWindow)
            {
                // In PUBLIC mode a MIME link has added nothing, so it also opens no write window
                // and skips the counter refresh below.
                if (urlHandler.tagType == BaseTag.TagType.MIMETYPE && App.Mode == App.AppMode.PUBLIC) return;
                if (writeDialogIsActive && writeDialog!=null)
                {
                    // An open write dialog is closed before the new one is queued, so only one of
                    // them shows at a time.
                    Dispatcher.Invoke(() => writeDialog.Close());
                }
                // Not awaited. The dialog opens after the delay inside ShowDelayedWriteWindow,
                // while this method goes on.
                ShowDelayedWriteWindow(urlHandler);
            }

            // Queued behind the view switch, so the counters show the added tag.
            Dispatcher.BeginInvoke(new Action(() => invalidateBindings()));

        }

        /// <summary>
        /// A null or empty name shows just the app name, otherwise e.g. "Shop - TALNOLIO Writer".
        /// </summary>
        private void UpdateTitle(string ProjectName)
        {
            if (ProjectName != null && ProjectName.Length > 0)
            {
                Title = ProjectName + " - " + AppName;
            }
            else
            {
                Title = AppName;
            }
        }

        private void UpdateHistory()
        {
            // The history always holds URL, text and vCard tags, adds MIME tags only in BUSINESS
            // mode, and never holds binary, multi or DNA tags. For example, 2 URL, 1 text and 4
            // MIME tags in PUBLIC mode give 3 entries.
            List<BaseTag> list = new List<BaseTag>();
            foreach (URLTag tag in urlControl.ViewModel.Tags)
            {
                list.Add(tag);
            }
            foreach (TextTag tag in textControl.ViewModel.Tags)
            {
                list.Add(tag);
            }
            foreach (VCardTag tag in vCardControl.ViewModel.Tags)
            {
                list.Add(tag);
            }
            if (App.Mode == App.AppMode.BUSINESS)
            {
                foreach (MimeTypeTag tag in mimeControl.ViewModel.Tags)
                {
                    list.Add(tag);
                }
            }
            
            // The home view gets a new list each time, then redraws it.
            homeControl.tags = new BindingList<BaseTag>(list);
            homeControl.UpdateHistory();
        }

        /// <summary>
        /// Label text for the ribbon counters. Three URL tags give "URL (3)". These properties
        /// raise no change event, so invalidateBindings makes the labels read them again.
        /// </summary>
        public string UrlCount
        {
            get
            {
                return "URL (" + urlControl.ViewModel.Tags.Count + ")";
            }
        }

        public string MimeTypeCount
        {
            get
            {
                return "MIMETYP (" + mimeControl.ViewModel.Tags.Count + ")";
            }
        }

        public string VCardCount
        {
            get
            {
                return "VCARD (" + vCardControl.ViewModel.Tags.Count + ")";
            }
        }

        public string TextCount
        {
            get
            {
                return "TEXT (" + textControl.ViewModel.Tags.Count + ")";
            }
        }

        public string BinaryCount
        {
            get
            {
                return "Binary (" + binaryControl.ViewModel.Tags.Count + ")";
            }
        }
        public string MultiCount
        {
            get
            {
                return "Multi (" + multiControl.ViewModel.Tags.Count + ")";
            }
        }

        public string DnaCount
        {
            get
            {
                return "DNA (" + dnaControl.ViewModel.Tags.Count + ")";
            }
        }


        #region Events

        private void Lock_Tags_OnClick(object sender, RoutedEventArgs e)
        {
            // Each option checkbox writes its state to the settings as soon as it is clicked. A
            // null, indeterminate state is ignored.
            if (((CheckBox)sender).IsChecked.HasValue)
            {
                Properties.Settings.Default.writelock = ((CheckBox)sender).IsChecked.Value;
                Properties.Settings.Default.Save();
            }
        }

        private void Override_Tags_OnClick(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.HasValue)
            {
                Properties.Settings.Default.overrideTags = ((CheckBox)sender).IsChecked.Value;
                Properties.Settings.Default.Save();
            }
        }

        private void Writejustonce_OnClick(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.HasValue)
            {
                Properties.Settings.Default.writejustonce = ((CheckBox)sender).IsChecked.Value;
                Properties.Settings.Default.Save();
            }
        }

        #region Tag actions

        private void DeleteRibbonButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Removal is left to the active view's RemoveTag. On the home view no branch matches,
            // yet the project still counts as changed.
            if (selectedTag != null)
            {
                if (activeControl is URLControl)
                {
                    ((URLControl)activeControl).RemoveTag();
                }
                if (activeControl is TextControl)
                {
                    ((TextControl)activeControl).RemoveTag();
                }
                if (activeControl is MimeTypeControl)
                {
                    ((MimeTypeControl)activeControl).RemoveTag();
                }
                if (activeControl is VCardControl)
                {
                    ((VCardControl)activeControl).RemoveTag();
                }
                if (activeControl is BinaryControl)
                {
                    ((BinaryControl)activeControl).RemoveTag();
                }
                if (activeControl is MultiControl)
                {
                    ((MultiControl)activeControl).RemoveTag();
                }
                if (activeControl is DNAControl)
                {
                    ((DNAControl)activeControl).RemoveTag();
                }

                dataHasChanged = true;
                invalidateBindings();
            }
            else
            {
                showNoTagSelectedDialog();
            }
        }

        private void CopyRibbonButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The counters refresh before the copy, and the copy itself is left to the active
            // view.
            invalidateBindings();
            if (selectedTag != null)
            {
                if (activeControl is URLControl)
                {
                    ((URLControl)activeControl).CopyTag();
                }

                if (activeControl is TextControl)
                {
                    ((TextControl)activeControl).CopyTag();
                }

                if (activeControl is MimeTypeControl)
                {
                    ((MimeTypeControl)activeControl).CopyTag();
                }

                if (activeControl is VCardControl)
                {
                    ((VCardControl)activeControl).CopyTag();
                }

                if (activeControl is BinaryControl)
                {
                    ((BinaryControl)activeControl).CopyTag();
                }

                if (activeControl is MultiControl)
                {
                    ((MultiControl)activeControl).CopyTag();
                }

                if (activeControl is DNAControl)
                {
                    ((DNAControl)activeControl).CopyTag();
                }



                dataHasChanged = true;
            }
            else

            {
                showNoTagSelectedDialog();
            }
        }



        private void NewTagRibbonButton_OnClick(object sender, RoutedEventArgs e)
        {
            NewTagDialog newTagDialog = new NewTagDialog();
            // The dialog's result is false when it closes. Its cancelled field tells a real choice
            // apart from cancelling.
            if (newTagDialog.ShowDialog() == false)
            {
                if (newTagDialog.cancelled == false)
                {
                    // Only text, URL and vCard can be created here. Each choice switches to its
                    // view, drops the selection and lets that view create the tag.
                    if (newTagDialog.textSelected)
                    {
                        setActiveControl(textControl);
                        selectedTag = null;
                        textControl.CreateTag();
                    }

                    if (newTagDialog.urlSelected)
                    {
                        setActiveControl(urlControl);
                        selectedTag = null;
                        urlControl.CreateTag();
                    }

                    if (newTagDialog.vcardSelected)
                    {
                        setActiveControl(vCardControl);
                        selectedTag = null;
                        vCardControl.CreateTag();
                    }

                    dataHasChanged = true;
                    invalidateBindings();
                }
            }
        }



        private void EditTagRibbonButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (selectedTag != null)
            {
                // The home view offers no edit, so the click does nothing there.
                if (activeControl is HomeControl)
                {
                    return;
                }

                ((ITagControl)activeControl).EditTag();
                invalidateBindings();
                dataHasChanged = true;
            }
            else
            {
                showNoTagSelectedDialog();
            }
        }

        private void showNoTagSelectedDialog()
        {
            MessageBox.Show(Properties.Resources.mainWIndow_noTagSelected);
        }

        #endregion

        #region Project actions
        private void NewProjectButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Every category gets an empty list, and all views and the history are rebuilt from
            // them.
            urlControl.ViewModel.Tags = new BindingList<URLTag>();
            textControl.ViewModel.Tags = new BindingList<TextTag>();
            mimeControl.ViewModel.Tags = new BindingList<MimeTypeTag>();
            vCardControl.ViewModel.Tags = new BindingList<VCardTag>();
            binaryControl.ViewModel.Tags = new BindingList<BinaryTag>();
            multiControl.ViewModel.Tags = new BindingList<MultiNdefTag>();
            dnaControl.ViewModel.Tags = new BindingList<DNATag>();
            homeControl.InitializeList();
            urlControl.InitializeGridAndList();
            textControl.ViewModel.InitializeGridAndList();
            mimeControl.InitializeGridAndList();
            vCardControl.InitializeGridAndList();
            binaryControl.InitializeGridAndList();
            multiControl.InitializeGridAndList();
            dnaControl.InitializeGridAndList();
            UpdateHistory();
            // A null path makes the next Save ask for a file. The settings path is cleared only in
            // memory and is stored at the next settings save.
            saveFilePath = null;
            Properties.Settings.Default.projectPath = null;
            invalidateBindings();
            UpdateTitle("Neues Projekt");
        }

        private void LoadProjectButton_OnClick(object sender, RoutedEventArgs e)
        {
            string path = OpenFileDialog();
            // A cancelled dialog loads nothing and keeps the current path.
            if (path != null)
            {
                saveFilePath = path;
                Load(saveFilePath).ConfigureAwait(false);
            }
        }

        private void SaveProjectButton_OnClick(object sender, RoutedEventArgs e)
        {
            Save().ConfigureAwait(false);
        }

        private void SaveAsProjectButton_OnClick(object sender, RoutedEventArgs e)
        {
            SaveAs().ConfigureAwait(false);
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
        #endregion

        private void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Matches only when Control is the sole modifier, so Ctrl+Shift+S does not save.
            if (e.Key == Key.S && Keyboard.Modifiers == ModifierKeys.Control)
            {
                Save();
            }
        }

        private void LicenseButton_Click(object sender, RoutedEventArgs e)
        {
            LicenseScreen licenseScreen = new LicenseScreen(false);
            // The window is enabled again once the license dialog returns false. The app-link and
            // about dialogs below follow the same pattern.
            if (licenseScreen.ShowDialog() == false)
            {
                IsEnabled = true;
            }
        }

        private void AppLinkButton_Click(object sender, RoutedEventArgs e)
        {
            AppLinkScreen appLinkScreen = new AppLinkScreen();
            if (appLinkScreen.ShowDialog() == false)
            {
                IsEnabled = true;
            }
        }

        public void invalidateBindings()
        {
            // UpdateTarget makes each counter label read its *Count property again. Without it the
            // labels keep showing old numbers.
            URLTagsButtonText.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            TEXTTagsButtonText.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            MIMETagsButtonText.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            VCARDTagsButtonText.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            BinaryTagsButtonText.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            MultiTagsButtonText.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            DNATagsButtonText.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();

            // The recent-projects list is refreshed, and its items are assigned to the menu again.
            this.RecentlyProjects.updateList();
            this.RecentlyList.ItemsSource = this.RecentlyProjects.Items;
        }

        /// <summary>
        /// Consults dataHasChanged and the change flags of all seven tag views. Yes
        /// saves; if that save dialog is cancelled the window still closes, and if saving fails it
        /// stays open. No closes without saving. Cancel keeps the window open.
        /// </summary>
        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // A change flagged by the window or by any one of the seven views triggers the prompt.
            if (dataHasChanged || urlControl.ViewModel.HasChanged || textControl.ViewModel.HasChanged ||
                mimeControl.ViewModel.HasChanged || vCardControl.ViewModel.HasChanged ||
                binaryControl.ViewModel.HasChanged || multiControl.ViewModel.HasChanged || dnaControl.ViewModel.HasChanged)
            {
                MessageBoxResult result = MessageBox.Show(Properties.Resources.mainWindow_confirmChanges, Properties.Resources.Warning, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    try
                    {
                        // GetResult waits until Save has finished. A false result from a failed
                        // write keeps the window open.
                        e.Cancel = !Save().GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        // If saving throws, the error is logged and shown, and the window stays
                        // open.
                        LOG.Error(ex, "Could not save project on close");
                        MessageBox.Show(ex.Message, Properties.Resources.mainWindow_PathError, MessageBoxButton.OK, MessageBoxImage.Error);
                        e.Cancel = true;
                    }
                }

                // Cancel keeps the window open. No needs no code, because the close simply goes
                // on.
                if (result == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        public void selectTag(BaseTag tag)
        {
            // Selects the tag in its category's view model without switching the shown view.
            if (tag is URLTag)
            {
                urlControl.ViewModel.SelectTag((URLTag)tag);
            }

            if (tag is TextTag)
            {
                textControl.ViewModel.SelectTag((TextTag)tag);
            }

            if (tag is VCardTag)
            {
                vCardControl.ViewModel.SelectTag((VCardTag)tag);
            }

            if (tag is MimeTypeTag)
            {
                mimeControl.ViewModel.SelectTag((MimeTypeTag)tag);
            }

            if (tag is BinaryTag)
            {
                binaryControl.ViewModel.SelectTag((BinaryTag)tag);
            }

            if (tag is MultiNdefTag)
            {
                multiControl.ViewModel.SelectTag((MultiNdefTag)tag);
            }
        }

        private void InfoButton_OnClick(object sender, RoutedEventArgs e)
        {
            AboutScreen aboutScreen = new AboutScreen();
            if (aboutScreen.ShowDialog() == false)
            {
                IsEnabled = true;
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            // Each recent-project menu item has a RecentlyProject as its DataContext, and its Path
            // is loaded.
            var item = (MenuItem)sender;
            var recentlyProject = (RecentlyProject)item.DataContext;
            this.Load(recentlyProject.Path);
        }

        private void ImportRibbonButton_OnClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Excel 2007-2013|*.xlsx|Excel 97-2003|*.xls";
            openFileDialog.Title = Properties.Resources.mainWIndow_saveDialog;
            openFileDialog.ShowDialog();
            // A cancelled dialog leaves FileName empty, and nothing is imported.
            if (openFileDialog.FileName != "")
            {
                // The detected type decides both the second argument passed to getDataRows and
                // which branch below builds tags from the rows. Imported tags are added to the
                // existing lists.
                Excel_type excel_Type = ExcelHelper.getExcelType(openFileDialog.FileName, 0);
                List<DataRow> rows;
                if (excel_Type == Excel_type.TEXT_TEMPLATE)
                {
                    rows = ExcelHelper.getDataRows(openFileDialog.FileName, 2);
                } else if (excel_Type == Excel_type.DNA_EXCEL)
                {
                    rows = ExcelHelper.getDataRows(openFileDialog.FileName, 1);
                } else
                {
                    rows = ExcelHelper.getDataRows(openFileDialog.FileName, 3);
                }
                
                if (excel_Type == Excel_type.URL_EXCEL)
                {
                    // Column 0 holds the URL and column 1 the label. A DBNull cell leaves that
                    // field unset, but the row still becomes a tag.
                    foreach (DataRow row in rows)
                    {
                        URLTag tag = new URLTag();
                        if (!(row[0] is DBNull))
                        {
                            tag.url = (string)row[0];
                        }
                        if (!(row[1] is DBNull))
                        {
                            tag.AltLabel = (string)row[1];
                        }

                        urlControl.ViewModel.Tags.Add(tag);
                    }

                    urlControl.InitializeGridAndList();
                }

                if (excel_Type == Excel_type.TEXT_EXCEL)
                {
                    foreach (DataRow row in rows)
                    {
                        // A row with an empty first column is skipped. ToString lets number cells
                        // become text.
                        if (!(row[0] is DBNull))
                        {
                            TextTag tag = new TextTag(row[0].ToString());
                            if (!(row[1] is DBNull))
                            {
                                tag.AltLabel = row[1].ToString();
                            }
                            textControl.ViewModel.Tags.Add(tag);
                        }
                    }

                    textControl.ViewModel.InitializeGridAndList();
                }

                if (excel_Type == Excel_type.VCARD_EXCEL)
                {
                    // Every row becomes a vCard tag. ExcelHelper reads the row's columns.
                    foreach (DataRow row in rows)
                    {
                        VCardTag tag = new VCardTag(ExcelHelper.getVCardFromRowData(row));
                        vCardControl.ViewModel.Tags.Add(tag);
                    }

                    vCardControl.InitializeGridAndList();
                }

                if (excel_Type == Excel_type.MIMETYPE_EXCEL)
                {
                    foreach (DataRow row in rows)
                    {
                        // Column 0 holds the type, column 1 the content and column 2 the label.
                        // string.Format turns an empty content cell into an empty string. The
                        // DataRow indexer returns DBNull rather than null, so the label check
                        // always passes.
                        if (!(row[0] is DBNull))
                        {
                            string type = (string)row[0];
                            string content = string.Format("{0}", row[1]);
                            string AltLabel = "";
                            if (row[2] != null)
                            {
                                AltLabel = row[2].ToString();
                            }
                            MimeTypeTag tag = new MimeTypeTag(type, content, AltLabel);
                            mimeControl.ViewModel.Tags.Add(tag);
                        }
                    }

                    mimeControl.InitializeGridAndList();
                }

                if (excel_Type == Excel_type.MULTI_NDEF)
                {
                    // Two records, each made of an NDEF type, a record type and a payload, are
                    // read from columns 0 to 5, with the label in column 6.
                    foreach (DataRow row in rows)
                    {
                        if (!(row[0] is DBNull))
                        {
                            string AltLabel = "";
                            if (row[6] != null)
                            {
                                AltLabel = row[6].ToString();
                            }
                            MultiNdefTag tag = new MultiNdefTag();
                            tag.NdefType1 = (string)row[0];
                            tag.RecordType1 = (string)row[1];
                            tag.RecordPayload1 = string.Format("{0}", row[2]);
                            tag.NdefType2 = (string)row[3];
                            tag.RecordType2 = (string)row[4];
                            tag.RecordPayload2 = string.Format("{0}", row[5]);
                            tag.AltLabel = AltLabel;
                            multiControl.ViewModel.Tags.Add(tag);
                        }
                    }

                    multiControl.InitializeGridAndList();
                }

                if (excel_Type == Excel_type.MULTI_NDEF2)
                {
                    // Five records of three columns each are read from columns 0 to 14. This
                    // layout has no label column.
                    foreach (DataRow row in rows)
                    {
                        if (!(row[0] is DBNull))
                        {
                            MultiNdefTag tag = new MultiNdefTag();
                            tag.NdefType1 = (string)row[0];
                            tag.RecordType1 = (string)row[1];
                            tag.RecordPayload1 = string.Format("{0}", row[2]);
                            tag.NdefType2 = (string)row[3];
                            tag.RecordType2 = (string)row[4];
                            tag.RecordPayload2 = string.Format("{0}", row[5]);
                            tag.NdefType3 = (string)row[6];
                            tag.RecordType3 = (string)row[7];
                            tag.RecordPayload3 = string.Format("{0}", row[8]);
                            tag.NdefType4 = (string)row[9];
                            tag.RecordType4 = (string)row[10];
                            tag.RecordPayload4 = string.Format("{0}", row[11]);
                            tag.NdefType5 = (string)row[12];
                            tag.RecordType5 = (string)row[13];
                            tag.RecordPayload5 = string.Format("{0}", row[14]);
                            multiControl.ViewModel.Tags.Add(tag);
                        }
                    }

                    multiControl.InitializeGridAndList();
                }


                if (excel_Type == Excel_type.TEXT_TEMPLATE)
                {
                    // The first row holds the placeholder count in column 0 and the template text
                    // in column 1. Data rows begin after the first four rows.
                    DataRow settingsRow = rows[0];
                    String templateText = settingsRow[1].ToString();
                    int cols = int.Parse(settingsRow[0].ToString());
                    foreach (DataRow row in rows.Skip(4))
                    {
                        if (!(row[1] is DBNull))
                        {
                            string AltLabel = "";
                            if (row[0] != null)
                            {
                                AltLabel = row[0].ToString();
                            }

                            string parsedTemplateText = templateText;
                            // Placeholders {1} to {cols} are replaced with columns 1 to cols. For
                            // example, template "Hello {1}, room {2}" with cols 2 and the row
                            // "A1", "Ann", "12" gives "Hello Ann, room 12", labelled "A1".
                            for (int i = 1; i <= cols; i++)
                            {
                                parsedTemplateText = parsedTemplateText.Replace("{" + i + "}", row[i].ToString());
                            }
                            textControl.ViewModel.Tags.Add(new TextTag(parsedTemplateText, AltLabel));
                        }
                    }
                }

                if (excel_Type == Excel_type.DNA_EXCEL)
                {
                    // Column 0 holds the URL, columns 1 to 3 the three keys and column 4 the
                    // label. DBNull cells leave fields unset.
                    foreach (DataRow row in rows)
                    {
                        DNATag tag = new DNATag();
                        if (!(row[0] is DBNull))
                        {
                            tag.url = (string)row[0];
                        }
                        if (!(row[1] is DBNull))
                        {
                            tag.newMasterKey = (string)row[1];
                        }
                        if (!(row[2] is DBNull))
                        {
                            tag.sdmMetaKey = (string)row[2];
                        }
                        if (!(row[3] is DBNull))
                        {
                            tag.sdmFileKey = (string)row[3];
                        }
                        if (!(row[4] is DBNull))
                        {
                            tag.AltLabel = (string)row[4];
                        }

                        dnaControl.ViewModel.Tags.Add(tag);
                    }

                    dnaControl.InitializeGridAndList();
                }

                if (excel_Type == Excel_type.UNKNOWN)
                {
                    // An unrecognized sheet only shows a format error. No tags are added.
                    MessageBox.Show(Properties.Resources.error_import_format);
                }


                // The counters are refreshed once, after whichever import branch ran.
                invalidateBindings();
            }
        }
    }
}
