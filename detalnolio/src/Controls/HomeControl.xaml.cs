/*
 * Builds the home view, which gathers NFC readers from the PC/SC and UFR SDKs and keeps one of
 * them active, and also shows a history grid of tags. Each SDK's readers are appended to
 * App.allDevices, and each reader gets a HardwareControl in hardwarePanel. The first reader is
 * selected at start, and a click selects the clicked one and unselects the rest. The active
 * reader's name goes to the settings and its API type to the static selectedApiType. Choosing a
 * history row raises TagSelectedEvent, and UpdateHistory replaces the list with a sorted, filtered
 * copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TALNOLIO_SDK_Common;
using TALNOLIO_SDK_Common.Model;
using TALNOLIO_SDK_Common.Types;
using TALNOLIO_SDK_PCSC;
using TALNOLIO_SDK_UFR;
using Button = System.Windows.Controls.Button;

namespace de.talnolio.Controls
{
    /// <summary>
    /// Interaction logic for HomeControl.xaml
    /// </summary>
    public partial class HomeControl : UserControl
    {
        /// <summary>
        /// Carries the chosen history tag to subscribers of TagSelectedEvent.
        /// </summary>
        public delegate void OnTagSelectedHandler(object sender, Model.BaseTag tag);

        /// <summary>
        /// Static, so every instance shares it. It is set at start and on each reader click, and
        /// stays NOT_DEFINED when no reader is found.
        /// </summary>
        public static ApiType selectedApiType = ApiType.NOT_DEFINED;
        private readonly List<HardwareControl> hardwareControls;

        /// <summary>
        /// Each SDK is loaded in its own try block. If one SDK fails, its list stays empty and the
        /// other SDK's readers are still listed. The outer catch logs the exception.
        /// </summary>
        public HomeControl()
        {
            InitializeComponent();
            try
            {
                hardwareControls = new List<HardwareControl>();

                // tags must exist before InitializeList, which subscribes to its ListChanged event
                // and binds it to the grid.
                tags = new BindingList<Model.BaseTag>();
                InitializeList();

                var pcscDevices = new List<NfcDevice>();
                try
                {
                    LOG.Debug("Loading PCSC-SDK for devices");
                    INfcApi pcscApi = new NfcApiPcsc();
                    pcscDevices = pcscApi.GetReaders(false);
                }
                catch (Exception e)
                {
                    LOG.Error("Could not load PCSC readers", e);
                }

                var ufrDevices = new List<NfcDevice>();
                try
                {
                    LOG.Debug("Loading UFR-SDK for devices");
                    NfcApiUfr ufrApi = new NfcApiUfr();
                    ufrDevices = ufrApi.GetAllReaders();
                }
                catch(Exception e)
                {
                    LOG.Error("Could not load UFR readers",e);
                }

                // Becomes true after the first device, so only that first reader is selected and
                // made active at start.
                var preventDefault = false;
                // PC/SC readers come before UFR readers, so a PC/SC reader becomes the default
                // when both kinds are present.
                App.allDevices.AddRange(pcscDevices);
                App.allDevices.AddRange(ufrDevices);


                foreach (var nfcDevice in App.allDevices)
                {
                    var hardwareControl = new HardwareControl(nfcDevice);
                    // All reader controls share one handler, which finds the clicked control by
                    // comparing buttons.
                    hardwareControl.selectHardware.Click += SelectHardwareOnClick;
                    hardwareControls.Add(hardwareControl);
                    if (!preventDefault){
                        hardwareControl.select();
                        Properties.Settings.Default.activeReader = hardwareControl.GetDevice().ReaderName();
                        selectedApiType = hardwareControl.GetDevice().ReaderType().ApiType;
                                preventDefault = true;

                    }
                    else
                    {
                        hardwareControl.unselect();
                    }

                    hardwarePanel.Children.Add(hardwareControl);
                }
            }
            catch (Exception e)
            {
                LOG.Error(e, "Error init hardware");
            }
        }

        public BindingList<Model.BaseTag> tags { get; set; }

        /// <summary>
        /// Walks every control. The one whose selectHardware button is the sender is selected, and
        /// its reader name and API type are stored. Every other control is unselected.
        /// </summary>
        private void SelectHardwareOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            var button = (Button) sender;
            foreach (var control in hardwareControls)
                if (control.selectHardware.Equals(button))
                {
                    control.select();
                    Properties.Settings.Default.activeReader = control.GetDevice().ReaderName();
                    selectedApiType = control.GetDevice().ReaderType().ApiType;
                }
                else
                {
                    control.unselect();
                }
        }

        public event OnTagSelectedHandler TagSelectedEvent;

        private void OnTagSelected(object sender, SelectionChangedEventArgs args)
        {
            // The grid index is mapped to tags by position, which relies on the grid showing tags
            // in list order.
            var index = HistoryDataGrid.SelectedIndex;
            // The index is -1 when nothing is selected, for example after UnselectAllCells in
            // OnVisualParentChanged.
            if (index < 0) return;
            var tag = tags.ElementAt(index);

            if (tag != null) TagSelectedEvent.Invoke(this, tag);
        }


        private void OnListChanged(object sender, ListChangedEventArgs args)
        {
        }


        public void UpdateHistory()
        {
            // Works on a copy. The comparer takes its arguments as (y, x), which sorts newest
            // first: a tag written at 11:00 comes before one written at 10:00.
            List<Model.BaseTag> newSortedList = this.tags.ToList();
            newSortedList.Sort((y, x) => DateTime.Compare(x.GetSortableWrittenTime(), y.GetSortableWrittenTime()));
            // Drops tags that were never written.
            newSortedList.RemoveAll((item) => item.timesWritten ==0);
            // The new BindingList replaces tags. The ListChanged handler from InitializeList stays
            // on the old list.
            tags = new BindingList<Model.BaseTag>(newSortedList);
            HistoryDataGrid.ItemsSource = tags;
        }

        /// <summary>
        /// Clears the grid selection whenever the control moves in the visual tree.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            HistoryDataGrid.UnselectAllCells();
            base.OnVisualParentChanged(oldParent);
        }

        /// <summary>
        /// The constructor calls this once tags exists. Another call would attach both handlers a
        /// second time.
        /// </summary>
        public void InitializeList()
        {
            tags.ListChanged += OnListChanged;
            HistoryDataGrid.SelectionChanged += OnTagSelected;
            HistoryDataGrid.ItemsSource = tags;
        }

        private static readonly NLog.Logger LOG = NLog.LogManager.GetCurrentClassLogger();
    }
}
