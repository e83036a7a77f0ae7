/*
 * Writes the tag model chosen from the project list onto each NFC tag placed on a reader, one tag
 * at a time. The constructor loads three saved options, picks the SDK from
 * HomeControl.selectedApiType, finds the reader whose name matches the saved active reader and
 * subscribes to its events; outside coding-machine mode it starts monitoring at once, inside it
 * Start does. Each read tag passes the guards in Sdk_OnTagSuccessfulReadEvent, then PrepareTagPcsc
 * or PrepareTagUfr builds records from tagModelToWrite and calls ExecuteWrite. ExecuteWrite
 * counts, logs to a CSV session file and may move on to the next list entry through HandleJump. In
 * machine mode the Start, Pause and Stop buttons and the success limit drive the motor through
 * ControlSystem, and closing stops the motor, the log writer and monitoring.
 */
using NdefLibrary.Ndef;
using TALNOLIO_SDK_Common;
using TALNOLIO_SDK_Common.Model;
using TALNOLIO_SDK_Common.Util;
using TALNOLIO_SDK_PCSC;
using TALNOLIO_SDK_PCSC.Model;
using TALNOLIO_SDK_UFR.Model;
using SelsaNix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Forms;
using de.talnolio.Model;
using de.talnolio.Controls;

namespace de.talnolio
{
    /// <summary>
    /// Interaction logic for WriteDialog.xaml
    /// </summary>
    public partial class WriteDialog : Window
    {
        private static readonly NLog.Logger LOG = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The same three motor settings are used for every start and restart: Start, a good write
        /// below the limit, duplicate UID and a cancelled close. A resume therefore runs exactly
        /// like a first start.
        /// </summary>
        private static readonly string stepmode = "16";
        private static readonly int startspeed = 500000000;
        private static readonly int velocity = 500000000;

        /// <summary>
        /// The main window: its Title goes into the log file name, SaveWriteProgress runs after
        /// each good write and selectTag mirrors navigation in its list.
        /// </summary>
        private readonly MainWindow parent;
        /// <summary>
        /// In machine mode this first holds a PCSC instance for the reader check; the API-type
        /// branch in the constructor then sets it again.
        /// </summary>
        private readonly INfcApi sdk;
        /// <summary>
        /// The same list the parent shows; the index of tagModelToWrite in it drives the position
        /// display and the Back and Next moves.
        /// </summary>
        private readonly BindingList<BaseTag> listOfTags;
        /// <summary>
        /// The model whose content is written onto every tag; it changes on Back, Next and jumps.
        /// </summary>
        private BaseTag tagModelToWrite;
        /// <summary>
        /// Good writes since the last reset, shown in the counter; Start sets it to 0, a jump and
        /// enabling jump-to-next set it to 1.
        /// </summary>
        private int currentCount;
        /// <summary>
        /// All good writes while this dialog is open; nothing resets it.
        /// </summary>
        private int totalCount;
        /// <summary>
        /// Set by a good write and cleared when the list entry changes; with write-once on it
        /// refuses further tags for the same entry.
        /// </summary>
        private bool currentTagWritten;
        /// <summary>
        /// These three mirror the saved settings and are re-read after each checkbox click saves
        /// them.
        /// </summary>
        private bool writelock;
        private bool overrideTags;
        private bool writejustonce;
        /// <summary>
        /// Set from the jump checkbox; its inverse is held in noMax.
        /// </summary>
        private bool jumpToNext;
        /// <summary>
        /// Good writes counted toward the next jump; HandleJump resets it to 0 when it moves on.
        /// </summary>
        private int toWritebeforeJump;

        /// <summary>
        /// Path of the CSV session log, set only in the INTERNAL and INTERNAL_MACHINE modes; when
        /// it stays null ExecuteWrite writes no file.
        /// </summary>
        private string logSession;
        /// <summary>
        /// Opened on the first logged write in append mode and closed when the window closes.
        /// </summary>
        private StreamWriter streamwriter;

        /// <summary>
        /// The reader from App.allDevices whose name equals the saved active reader; if several
        /// match, the last one is kept here, but each is added to selected.
        /// </summary>
        private NfcDevice device = null;

        /// <summary>
        /// Used only to change a DNA tag's keys after a good write.
        /// </summary>
        private TALNOLIO_SDK_UFR.Util.UfrUtil ufrUtil = new TALNOLIO_SDK_UFR.Util.UfrUtil();
        /// <summary>
        /// Starts true so the first tag removal shows the waiting text; a write skipped because the
        /// tag already holds data leaves it unchanged.
        /// </summary>
        private bool currentWriteSuccessfull = true;

        public delegate void updateStatusFensterCallback(string text);

        private bool recordsAvailable = false;
        private byte[] oldPayload = null;
        private NdefMessage oldMessage;

        private List<NdefRecord> oldRecords = null;

        /// <summary>
        /// Set by PrepareTagUfr for a DNA model and taken and cleared by ExecuteWrite, so only that
        /// one write changes keys.
        /// </summary>
        private bool tagIsDna = false;
        /// <summary>
        /// These keys are copied from the DNA model before each DNA write and keep their values
        /// until the next DNA model is prepared.
        /// </summary>
        private string currentMasterKey = "";
        private string newMasterKey = "";

        private string sdmMetaKey = "";
        private string sdmFileKey = "";

        /// <summary>
        /// True while jump-to-next is off: the counter then reads "written: n"; when false it reads
        /// "Tag n of max".
        /// </summary>
        private bool noMax = true;
        /// <summary>
        /// This matches any character other than a digit, '.' or '-'. A keystroke containing one is
        /// rejected: "a" is blocked, while "5" and "-" pass. The field is read through JumpCount.
        /// </summary>
        private readonly Regex numberRegex = new Regex("[^0-9.-]+");
        /// <summary>
        /// Text shown in LogOutput: one line per good write, cleared when a machine run starts.
        /// </summary>
        private string _tagWriteLog = string.Empty;
        /// <summary>
        /// The devices handed to StartMonitoring and StopMonitoring; empty when no reader matched.
        /// </summary>
        private List<NfcDevice> selected = new List<NfcDevice>();

        private readonly TextControl textControl = new TextControl();
        private readonly URLControl urlControl = new URLControl();
        private readonly VCardControl vCardControl = new VCardControl();
        private readonly MimeTypeControl mimeControl = new MimeTypeControl();
        private readonly BinaryControl binaryControl = new BinaryControl();
        private readonly MultiControl multiControl = new MultiControl();
        private readonly DNAControl dnaControl = new DNAControl();

        /// <summary>
        /// Drives the motor and runs the driver and power checks in machine mode.
        /// </summary>
        private ControlSystem control = new ControlSystem();
        /// <summary>
        /// Read from counterLimitField on a fresh Start; the run ends once successCounter reaches
        /// it.
        /// </summary>
        private int counterLimit = 0;
        /// <summary>
        /// Counts new UIDs seen in machine mode; EndRun sets it back to 0.
        /// </summary>
        private int codingCounter = 0;
        /// <summary>
        /// Good writes in the current machine run, compared with counterLimit.
        /// </summary>
        private int successCounter = 0;
        /// <summary>
        /// UID of the last tag accepted in machine mode; the same UID read again restarts the motor
        /// without writing.
        /// </summary>
        private string uid = "";
        private string firstUid = "";
        private string parentTitle = "";
        /// <summary>
        /// True from Start until EndRun; Pause leaves it true, so Start after Pause only restarts
        /// the motor and skips the set-up.
        /// </summary>
        private bool activeMotor = false;

        /// <summary>
        /// Builds the dialog state in a fixed order: saved options, tag display, machine checks,
        /// log path, SDK choice, device lookup and event subscription.
        /// </summary>
        public WriteDialog(MainWindow parent, BindingList<BaseTag> listOfTags, BaseTag tag)
        {
            LOG.Info("Initialize write dialog.");
            Owner = System.Windows.Application.Current.MainWindow;

            this.parent = parent;
            this.listOfTags = listOfTags;

            InitializeComponent();
            Closing += OnWindowClosing;

            if (noMax)
            {
                // noMax is always true at this point, so the counter starts as "written: 0".
                CounterCurrent.Content = Properties.Resources.writeWindow_written + ": 0";
            }

            writelock = Properties.Settings.Default.writelock;
            overrideTags = Properties.Settings.Default.overrideTags;
            writejustonce = Properties.Settings.Default.writejustonce;

            locktag.IsChecked = writelock;
            overridetag.IsChecked = overrideTags;
            writeonce.IsChecked = writejustonce;

            UpdateTag(tag);
            UpdateOptionsInfo();
            // The jump field is parsed directly here, not through JumpCount, so its initial text
            // must be a whole number or this throws.
            UpdateCounter(currentCount, Int32.Parse(jumpTagsCountField.Text), totalCount);
            UpdatePositionConsole();

            CodingmachineLabel.Visibility = Visibility.Hidden;
            CodingmachineGrid.Visibility = Visibility.Hidden;


            // Machine mode runs three hardware checks; the Start, Pause and Stop buttons are
            // enabled here only when all three pass.
            if (App.Mode == App.AppMode.INTERNAL_MACHINE)
            {


                bool hardwareCheckFailed = false;

                // Editing the limit clears the red border that a missing limit sets in
                // Start_Clicked.
                counterLimitField.ValueChanged += CounterLimitField_OnValueChanged;


                CodingmachineLabel.Visibility = Visibility.Visible;
                CodingmachineGrid.Visibility = Visibility.Visible;

                // Jump to next tag is by design not allowed when in Code-Machine-Mode
                writejustonce = false;
                writeonce.IsChecked = false;
                writeonce.IsEnabled = false;

                if (control.CheckStatus() == false)
                {
                    NoTicIcon.Visibility = Visibility.Visible;
                    LOG.Error("Tic-Control-Center not installed");
                    hardwareCheckFailed = true;
                }
                else
                {
                    TicIcon.Visibility = Visibility.Visible;
                    LOG.Info("Tic-Control-Center installed");
                }

                LOG.Info("Checking the Nfc-Reader");
        
            // This instance serves only the reader check below; GetReaders gets false as its
            // argument and the first reader found is shown.
            sdk = new NfcApiPcsc();

                List<NfcDevice> readers = sdk.GetReaders(false);
                if (readers.Count == 0)
                {
                    NoReaderIcon.Visibility = Visibility.Visible;
                    LOG.Error("No device was found - no Nfc-Reader available");
                    hardwareCheckFailed = true;
                }
                else
                {
                    ReaderIcon.Visibility = Visibility.Visible;
                    ReaderLabel.Content = readers[0].ReaderName();
                    LOG.Info("Nfc-Reader {0} is available", readers[0].ReaderName());
                }




                LOG.Info("Checking power");
                float voltage = control.CheckPower();
                // Below 2 V counts as too low: a reading of 1.8 fails the check, 2.0 passes.
                if (voltage < 2)
                {
                    NoPowerIcon.Visibility = Visibility.Visible;
                    PowerLabel.Content = "Strom: " + voltage + "V (zu niedrig)";
                    LOG.Error("There is no power or the available volts are too low");
                    hardwareCheckFailed = true;
                }
                else
                {
                    PowerIcon.Visibility = Visibility.Visible;
                    PowerLabel.Content = "Strom: " + voltage + "V";
                    LOG.Info("Sufficient power exists");
                }

                if (hardwareCheckFailed == false)
                {
                    StartButton.IsEnabled = true;
                    PauseButton.IsEnabled = true;
                    StopButton.IsEnabled = true;
                }
            }


            // The log name is the local time in the pattern "yyyy-MM-dd (HH-mm-ss) ", then the
            // parent's title, then " taglog.csv", inside a "logs" folder relative to the working
            // directory.
            if (App.Mode == App.AppMode.INTERNAL || App.Mode == App.AppMode.INTERNAL_MACHINE)
            {
                LoggingGrid.Visibility = Visibility.Visible;

                Directory.CreateDirectory("logs");
                DateTime dt = DateTime.UtcNow;
                logSession = "logs/" + DateTime.Now.ToString("yyyy-MM-dd (HH-mm-ss) ") + parent.Title + " taglog.csv";
                LogLabel.Content = logSession;
                parentTitle = parent.Title;
            }

            //Handle devices init
            if (HomeControl.selectedApiType == TALNOLIO_SDK_Common.Types.ApiType.PCSC)
            {
                LOG.Debug("Using PCSC-Device");
                sdk = new NfcApiPcsc();
            }
            else if (HomeControl.selectedApiType == TALNOLIO_SDK_Common.Types.ApiType.UFR)
            {
                LOG.Debug("Using UFR-Device");
                sdk = new TALNOLIO_SDK_UFR.NfcApiUfr();
                if (App.Mode == App.AppMode.INTERNAL_MACHINE)
                {
                    UpdateStatusConsole(Properties.Resources.writeWindow_codingmachine_uFRReader);
                    StartButton.IsEnabled = false;
                    PauseButton.IsEnabled = false;
                    StopButton.IsEnabled = false;
                }
            }

            // Matches by exact reader name against the saved setting; no match leaves device null.
            foreach (NfcDevice item in App.allDevices)
            {
                if (item.ReaderName().Equals(Properties.Settings.Default.activeReader))
                {
                    device = item;
                    selected.Add(device);
                }
            }

            // Events are hooked only when a reader was found. In machine mode monitoring waits for
            // Start, so no tag is handled before a run begins.
            if (device != null)
            {
                sdk.OnTagRemoved += Sdk_OnTagRemovedEvent;
                sdk.OnTagRead += Sdk_OnTagSuccessfulReadEvent;
                sdk.OnErrorWhileTagReading += Sdk_OnErrorWhileTagReadingEvent;
                sdk.OnErrorWhileTagWriting += Sdk_OnErrorWhileTagWritingEvent;
                
                
                if (App.Mode != App.AppMode.INTERNAL_MACHINE)
                {
                    sdk.StartMonitoring(selected);
                }                
            }
            else
            {
                UpdateStatusConsole(Properties.Resources.writeWindow_noDeviceFound);
            }            
        }

        /// <summary>
        /// Runs on the SDK's event thread. Guards in order: locked tag, write-once, size, then in
        /// machine mode the repeat-UID check; only a tag passing all of them is prepared and
        /// written.
        /// </summary>
        private void Sdk_OnTagSuccessfulReadEvent(object sender, INfcApi.NfcApiEventArgs e)
        {
            UpdateStatusConsole(Properties.Resources.writeWindow_TagRecognized);

            if (!e.Tag.IsLocked)
            {
                // Equivalent to "write-once off, or nothing written yet for this entry".
                if (!writejustonce || (writejustonce && !currentTagWritten))
                {
                    // The model's NDEF size including its TLV is compared with the tag's user data
                    // size; for example a model needing 150 bytes on a tag with 137 user bytes is
                    // refused.
                    if (tagModelToWrite.ContentSizeNDEFTLV() > e.Tag.Tag_Type.UserDataSize)
                    {
                        LOG.Info(Properties.Resources.writeWindow_TagTOOOOSmall);
                        UpdateStatusConsole(Properties.Resources.writeWindow_TagSizeNotSufficient.Replace("TAGSIZE", e.Tag.Tag_Type.UserDataSize.ToString()).Replace("WRITESIZE", tagModelToWrite.ContentByteSizeNDEF().ToString()));
                    }
                    else
                    {

                        if (App.Mode == App.AppMode.INTERNAL_MACHINE)
                        {
                            // The motor stops on every accepted read, before the UID check, so the
                            // tag stays under the reader while it is written.
                            control.StopMotor();

                            if (firstUid == "")
                            {
                                firstUid = e.Tag.UID;
                            }

                            // Reading A, A, B: the first A is written, the second A only restarts
                            // the motor, B is written. The first read of a run always counts as
                            // new.
                            if (uid != e.Tag.UID)
                            {
                                uid = e.Tag.UID;
                                codingCounter++;
                            }
                            else
                            {
                                control.StartMotor(stepmode, startspeed, velocity);
                                return;
                            }


                        }




              

                        

                        // Any API type other than PCSC takes the UFR path.
                        if (HomeControl.selectedApiType == TALNOLIO_SDK_Common.Types.ApiType.PCSC)
                        {
                            PrepareTagPcsc(e.Tag);
                        }
                        else
                        {
                            PrepareTagUfr(e.Tag);
                        }
                    }
                }
                else
                {
                    LOG.Info(Properties.Resources.writeWindow_alreadyWrittenBefore);
                    UpdateStatusConsole(Properties.Resources.writeWindow_alreadyWrittenBefore);
                }
            }
            else
            {
                LOG.Info(Properties.Resources.writeWindow_TagIsLocked);
                UpdateStatusConsole(Properties.Resources.writeWindow_TagIsLocked);
            }
        }

        /// <summary>
        /// Each model type has its own block that builds content, puts it on the PCSC tag and calls
        /// ExecuteWrite. A model that matches none of the blocks leads to no write. The cast to
        /// TagPcsc relies on the PCSC SDK producing that type.
        /// </summary>
        private void PrepareTagPcsc(Tag tag)
        {
            if (tagModelToWrite is URLTag)
            {
                NdefMessage message = new NdefMessage();
                NdefUriRecord uriRecord = new NdefUriRecord();
                string url = ((URLTag)tagModelToWrite).url;
                // "{uid}" or "{UID}" in the model is replaced by this tag's UID: "ID-{uid}" on a
                // tag with UID 0411 becomes "ID-0411".
                url = resolveSpecialPlaceholders(url, tag);
                uriRecord.Uri = url;

                message.Add(uriRecord);


                TagPcsc tagPcsc = (TagPcsc)tag;
                tagPcsc.NdefMessage = message;
                this.ExecuteWrite(tag, writelock, "URL: " + url);
            }

            if (tagModelToWrite is TextTag)
            {
                NdefMessage message = new NdefMessage();
                NdefTextRecord textRecord = new NdefTextRecord();
                string text = ((TextTag)tagModelToWrite).content;
                text = resolveSpecialPlaceholders(text, tag);
                textRecord.Text = text;

                message.Add(textRecord);


                TagPcsc tagPcsc = (TagPcsc)tag;
                tagPcsc.NdefMessage = message;
                this.ExecuteWrite(tag, writelock, "Text: " + text);
            }
            
            if (tagModelToWrite is VCardTag)
            {
                NdefMessage message = new NdefMessage();

                
                NdefVcardRecordBase vcardRecord = new NdefVcardRecordBase();


                var profile = ((VCardTag) tagModelToWrite).card;
                // Placeholders are resolved after the vCard text is built, so they work in any of
                // its fields.
                string vcard = de.talnolio.VCardSDK.VCardUtil.CreateVCard(profile, true);

                vcard = resolveSpecialPlaceholders(vcard, tag);

                LOG.Info(vcard);

                vcardRecord.Payload = Encoding.UTF8.GetBytes(vcard);
                vcardRecord.CheckIfValid();
                message.Add(vcardRecord);

                // writing ******************
                TagPcsc tagPcsc = (TagPcsc)tag;
                tagPcsc.NdefMessage = message;

                this.ExecuteWrite(tag, writelock, "VCard: " + vcard);
            }

            if (tagModelToWrite is MimeTypeTag)
            {
                NdefMessage message = new NdefMessage();
                NdefRecord mimeTypeRecord = new NdefRecord();

                byte[] type = Encoding.UTF8.GetBytes(((MimeTypeTag)tagModelToWrite).MimeType);
                byte[] mimedata = null;

                string content = ((MimeTypeTag)tagModelToWrite).Content;
                // For byte content the model's Content is swapped for the resolved text only while
                // getBytes converts it, then restored, so the placeholder stays in the model for
                // the next tag.
                if(((MimeTypeTag)tagModelToWrite).isByte)
                {
                    string processByteData = resolveSpecialPlaceholders(content, tag);
                    ((MimeTypeTag)tagModelToWrite).Content = processByteData;
                    mimedata = ((MimeTypeTag)tagModelToWrite).getBytes();
                    ((MimeTypeTag)tagModelToWrite).Content = content;
                }
                else
                {
                    content = resolveSpecialPlaceholders(content, tag);
                    mimedata = Encoding.UTF8.GetBytes(content);
                }

                mimeTypeRecord.TypeNameFormat = NdefRecord.TypeNameFormatType.Mime;
                mimeTypeRecord.Type = type;
                mimeTypeRecord.Payload = mimedata;

                message.Add(mimeTypeRecord);

                TagPcsc tagPcsc = (TagPcsc)tag;
                tagPcsc.NdefMessage = message;
                this.ExecuteWrite(tag, writelock, "Mime: " + content);
            }

            // Written as raw non-NDEF data from the UTF-8 text, with no placeholder resolution.
            if (tagModelToWrite is BinaryTag)
            {
                byte[] mimedata = Encoding.UTF8.GetBytes(((BinaryTag)tagModelToWrite).content);

                UpdateStatusConsole(Properties.Resources.writeWindow_Writing);

                TagPcsc tagPcsc = (TagPcsc) tag;
                tagPcsc.NonNDEFDataPayload = mimedata;

                ExecuteWrite(tag, writelock, "Binary: " + ((BinaryTag)tagModelToWrite).content);
            }

            // Builds up to five records. The first is always used; records 2 to 5 only when their
            // payload is not null. No placeholders are resolved here.
            if (tagModelToWrite is MultiNdefTag)
            {
                NdefMessage message = new NdefMessage();
                MultiNdefTag multiNdefTag = (MultiNdefTag)tagModelToWrite;
                // Type "0x01" with record type "U" or "T" becomes a URI or text record; "0x01"
                // with any other record type adds nothing for that slot.
                if (multiNdefTag.NdefType1 == "0x01")
                {

                    if (multiNdefTag.RecordType1 == "U")
                    {
                        NdefUriRecord uriRecord = new NdefUriRecord();
                        uriRecord.Uri = multiNdefTag.RecordPayload1;
                        message.Add(uriRecord);
                    }

                    if (multiNdefTag.RecordType1 == "T")
                    {
                        NdefTextRecord textRecord = new NdefTextRecord();
                        textRecord.Text = multiNdefTag.RecordPayload1;
                        message.Add(textRecord);
                    }

                }
                else
                {
                    NdefRecord record = new NdefRecord();
                    // Other type names go through NdefTypeList.forName, and the record type and
                    // payload are taken as UTF-8 bytes.
                    record.TypeNameFormat = Model.NdefTypeList.forName(multiNdefTag.NdefType1);
                    record.Type = Encoding.UTF8.GetBytes(multiNdefTag.RecordType1);
                    record.Payload = Encoding.UTF8.GetBytes(multiNdefTag.RecordPayload1);
                    message.Add(record);
                }

                if (multiNdefTag.RecordPayload2 != null)
                {
                    if (multiNdefTag.NdefType2 == "0x01")
                    {

                        if (multiNdefTag.RecordType2 == "U")
                        {
                            NdefUriRecord uriRecord = new NdefUriRecord();
                            uriRecord.Uri = multiNdefTag.RecordPayload2;
                            message.Add(uriRecord);
                        }

                        if (multiNdefTag.RecordType2 == "T")
                        {
                            NdefTextRecord textRecord = new NdefTextRecord();
                            textRecord.Text = multiNdefTag.RecordPayload2;
                            message.Add(textRecord);
                        }

                    }
                    else
                    {
                        NdefRecord record = new NdefRecord();
                        record.TypeNameFormat = Model.NdefTypeList.forName(multiNdefTag.NdefType2);
                        record.Type = Encoding.UTF8.GetBytes(multiNdefTag.RecordType2);
                        record.Payload = Encoding.UTF8.GetBytes(multiNdefTag.RecordPayload2);
                        message.Add(record);
                    }
                }



                if (multiNdefTag.RecordPayload3 != null)
                {
                    if (multiNdefTag.NdefType3 == "0x01")
                    {

                        if (multiNdefTag.RecordType3 == "U")
                        {
                            NdefUriRecord uriRecord = new NdefUriRecord();
                            uriRecord.Uri = multiNdefTag.RecordPayload3;
                            message.Add(uriRecord);
                        }

                        if (multiNdefTag.RecordType3 == "T")
                        {
                            NdefTextRecord textRecord = new NdefTextRecord();
                            textRecord.Text = multiNdefTag.RecordPayload3;
                            message.Add(textRecord);
                        }

                    }
                    else
                    {
                        NdefRecord record = new NdefRecord();
                        record.TypeNameFormat = Model.NdefTypeList.forName(multiNdefTag.NdefType3);
                        record.Type = Encoding.UTF8.GetBytes(multiNdefTag.RecordType3);
                        record.Payload = Encoding.UTF8.GetBytes(multiNdefTag.RecordPayload3);
                        message.Add(record);
                    }
                }




                if (multiNdefTag.RecordPayload4 != null)
                {
                    if (multiNdefTag.NdefType4 == "0x01")
                    {

                        if (multiNdefTag.RecordType4 == "U")
                        {
                            NdefUriRecord uriRecord = new NdefUriRecord();
                            uriRecord.Uri = multiNdefTag.RecordPayload4;
                            message.Add(uriRecord);
                        }

                        if (multiNdefTag.RecordType4 == "T")
                        {
                            NdefTextRecord textRecord = new NdefTextRecord();
                            textRecord.Text = multiNdefTag.RecordPayload4;
                            message.Add(textRecord);
                        }

                    }
                    else
                    {
                        NdefRecord record = new NdefRecord();
                        record.TypeNameFormat = Model.NdefTypeList.forName(multiNdefTag.NdefType4);
                        record.Type = Encoding.UTF8.GetBytes(multiNdefTag.RecordType4);
                        record.Payload = Encoding.UTF8.GetBytes(multiNdefTag.RecordPayload4);
                        message.Add(record);
                    }
                }



                if (multiNdefTag.RecordPayload5 != null)
                {
                    if (multiNdefTag.NdefType5 == "0x01")
                    {

                        if (multiNdefTag.RecordType5 == "U")
                        {
                            NdefUriRecord uriRecord = new NdefUriRecord();
                            uriRecord.Uri = multiNdefTag.RecordPayload5;
                            message.Add(uriRecord);
                        }

                        if (multiNdefTag.RecordType5 == "T")
                        {
                            NdefTextRecord textRecord = new NdefTextRecord();
                            textRecord.Text = multiNdefTag.RecordPayload5;
                            message.Add(textRecord);
                        }

                    }
                    else
                    {
                        NdefRecord record = new NdefRecord();
                        record.TypeNameFormat = Model.NdefTypeList.forName(multiNdefTag.NdefType5);
                        record.Type = Encoding.UTF8.GetBytes(multiNdefTag.RecordType5);
                        record.Payload = Encoding.UTF8.GetBytes(multiNdefTag.RecordPayload5);
                        message.Add(record);
                    }
                }

                TagPcsc tagPcsc = (TagPcsc)tag;
                tagPcsc.NdefMessage = message;
                this.ExecuteWrite(tag, writelock, "Multi:" + message);
            }




        }

        /// <summary>
        /// Same block structure as PrepareTagPcsc, but it hands a record list to the UFR tag and
        /// resolves no UID placeholders, so "{uid}" is written as it stands.
        /// </summary>
        private void PrepareTagUfr(Tag tag)
        {
            List<NdefRecord> records = new List<NdefRecord>();

            if (tagModelToWrite is URLTag)
            {
                NdefUriRecord uriRecord = new NdefUriRecord();
                string url = ((URLTag)tagModelToWrite).url;
                uriRecord.Uri = url;
                records.Add(uriRecord);


                TagUfr tagUfr = (TagUfr)tag;
                tagUfr.NdefRecords = records;
                this.ExecuteWrite(tag, writelock, "URL: " + url);
            }

            if (tagModelToWrite is TextTag)
            {
                NdefTextRecord textRecord = new NdefTextRecord();
                string text = ((TextTag)tagModelToWrite).content;
                textRecord.Text = text;
                records.Add(textRecord);

                TagUfr tagUfr = (TagUfr)tag;
                tagUfr.NdefRecords = records;
                this.ExecuteWrite(tag, writelock, "Text: " + text);
            }

            if (tagModelToWrite is VCardTag)
            {
                NdefVcardRecordBase vcardRecord = new NdefVcardRecordBase();

                TALNOLIO_SDK_UFR.Model.TagUfr tagufr = (TALNOLIO_SDK_UFR.Model.TagUfr)tag;


                var profile = ((VCardTag)tagModelToWrite).card;
                string vcard = de.talnolio.VCardSDK.VCardUtil.CreateVCard(profile, true);
                
                LOG.Info(vcard);
                
                vcardRecord.Payload = Encoding.UTF8.GetBytes(vcard);
                vcardRecord.CheckIfValid();
                records.Add(vcardRecord);

                tagufr.NdefRecords = records;

                this.ExecuteWrite(tag, writelock, "VCard: " + vcard);
            }

            if (tagModelToWrite is MimeTypeTag)
            {
                NdefRecord record = new NdefRecord();

                byte[] type = Encoding.UTF8.GetBytes(((MimeTypeTag)tagModelToWrite).MimeType);
                byte[] mimedata = null;

                string content = ((MimeTypeTag)tagModelToWrite).Content;
                // Byte content is refused on this path: the method returns with a status text, no
                // write happens and currentWriteSuccessfull keeps its earlier value.
                if (((MimeTypeTag)tagModelToWrite).isByte)
                {
                    UpdateStatusConsole("binary representation not yet implement for ufr Reader");
                    return;
                }
                else
                {
                    mimedata = Encoding.UTF8.GetBytes(content);
                }

                record.TypeNameFormat = NdefRecord.TypeNameFormatType.Mime;
                record.Type = type;
                record.Payload = mimedata;

                records.Add(record);

                TagUfr tagUfr = (TagUfr)tag;
                tagUfr.NdefRecords = records;
                this.ExecuteWrite(tag, writelock, "Mime: " + content);
            }

            // The DNA keys are copied into fields and tagIsDna is set, so that ExecuteWrite
            // changes the keys after the URL record is written.
            if (tagModelToWrite is DNATag)
            {
                NdefUriRecord uriRecord = new NdefUriRecord();
                string url = ((DNATag)tagModelToWrite).url;

                currentMasterKey = ((DNATag)tagModelToWrite).currentMasterKey;
                newMasterKey = ((DNATag)tagModelToWrite).newMasterKey;
                sdmMetaKey = ((DNATag)tagModelToWrite).sdmMetaKey;
                sdmFileKey = ((DNATag)tagModelToWrite).sdmFileKey;

                uriRecord.Uri = url;
                records.Add(uriRecord);
                TagUfr tagUfr = (TagUfr)tag;
                tagUfr.NdefRecords = records;
                tagIsDna = true;

                this.ExecuteWrite(tag, writelock, "URL: " + url);
            }
        }

        /// <summary>
        /// Writes the prepared tag through the SDK, then locks it and changes a DNA tag's keys as
        /// asked. A good write is counted on the model tag and in the dialog, logged, and saved with
        /// the project. This runs on the SDK's thread, so the UI is only touched through the
        /// dispatcher.
        /// </summary>
        private void ExecuteWrite(Tag tag, bool writelock, string description)
        {
            UpdateStatusConsole(Properties.Resources.writeWindow_Writing);
            // The DNA keys set by PrepareTagUfr belong to this write only.
            bool changeDnaKeys = tagIsDna;
            tagIsDna = false;

            // Payload is what the tag held when it was read; the prepared data lie elsewhere.
            oldPayload = tag.Payload;
            // A tag that was read with a null or empty payload counts as blank and is written; one
            // holding any bytes is skipped unless overriding is on.
            recordsAvailable = oldPayload != null && oldPayload.Length > 0;
            if (!overrideTags && recordsAvailable)
            {
                LOG.Info(Properties.Resources.writeWindow_alreadyWrittenBefore);
                UpdateStatusConsole(Properties.Resources.writeWindow_alreadyWrittenBefore);
                return;
            }

            try
            {
                // LockTag runs only when locking is asked for and the write succeeded; a good
                // write whose lock fails counts as a failure.
                currentWriteSuccessfull = sdk.WriteTag(tag) && (!writelock || sdk.LockTag(tag));
            }
            catch (Exception ex)
            {
                LOG.Error(ex, "Could not write tag " + tag.UID);
                currentWriteSuccessfull = false;
            }

            // A blank current master key stands for the factory key, as in CreateDna.
            string masterKey = string.IsNullOrEmpty(currentMasterKey) ? DNATag.FACTORY_MASTER_KEY : currentMasterKey;
            // Keys change only after a good write; a failed key change sets the whole write to
            // failed and skips counting and logging.
            if (currentWriteSuccessfull && changeDnaKeys && !ufrUtil.ChangeDnaKeys(tag, masterKey, newMasterKey, sdmMetaKey, sdmFileKey))
            {
                currentWriteSuccessfull = false;
                LOG.Error(Properties.Resources.write_Window_DnaErrorWhileWriting);
                UpdateStatusConsole(Properties.Resources.write_Window_DnaErrorWhileWriting);
                return;
            }

            if (!currentWriteSuccessfull)
            {
                LOG.Error(Properties.Resources.write_Window_ErrorWhileWriting);
                UpdateStatusConsole(Properties.Resources.write_Window_ErrorWhileWriting);
                return;
            }

            UpdateStatusConsole(writelock ? Properties.Resources.writeWindow_TagSuccessfulLocked : Properties.Resources.writeWindow_TagSuccessfulWritten);
            currentTagWritten = true;
            tagModelToWrite.timesWritten += 1;
            tagModelToWrite.lastWritten = DateTime.Now;
            // currentCount and totalCount both grow here; only currentCount is reset by Start,
            // jumps and the jump checkbox.
            currentCount += 1;
            totalCount += 1;

            // The description is quoted, because a vCard's text spans several lines.
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ";" + tag.UID + ";\"" + description.Replace("\"", "\"\"") + "\"";
            UpdateWriteLog(line);
            // Each line is flushed at once, so the file is complete even if the program stops
            // later.
            if (logSession != null)
            {
                if (streamwriter == null)
                {
                    streamwriter = new StreamWriter(logSession, true);
                }
                streamwriter.WriteLine(line);
                streamwriter.Flush();
            }

            // Invoke blocks the SDK thread until the counter, the saved project, the motor step
            // and the jump have all run on the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                UpdateCounter(currentCount, JumpCount(), totalCount);
                parent.SaveWriteProgress();

                if (App.Mode == App.AppMode.INTERNAL_MACHINE)
                {
                    successCounter++;
                    // At the limit the run ends as Stop ends it; below it the motor brings the next
                    // tag.
                    if (successCounter >= counterLimit)
                    {
                        EndRun(Properties.Resources.writeWindow_codingmachine_completed);
                    }
                    else
                    {
                        control.StartMotor(stepmode, startspeed, velocity);
                    }
                }

                // Runs after every good write in every mode, so jumps also count machine writes.
                HandleJump();
            }));
        }

        /// <summary>
        /// With clear set the log becomes exactly the given text, with no line break; otherwise the
        /// text is appended with a line break. The display is updated through the dispatcher, so
        /// any thread may call this.
        /// </summary>
        private void UpdateWriteLog(string text, bool clear = false)
        {
            if (clear)
            {
                _tagWriteLog = text;
            }
            else
            {
                _tagWriteLog = _tagWriteLog + text + Environment.NewLine;
            }
            MethodInvoker method = () =>
            {
                LogOutput.Text = _tagWriteLog;
                LogScroller.ScrollToBottom();
            };

            StatusFenster.Dispatcher.Invoke(method);
        }

        /// <summary>
        /// After a failed write the removal leaves the error text in place, so the user can still
        /// read it.
        /// </summary>
        private void Sdk_OnTagRemovedEvent(object sender, INfcApi.NfcApiEventArgs e)
        {
            if (currentWriteSuccessfull)
            {
                UpdateStatusConsole(Properties.Resources.writeWindow_waitingForTag);
            }
        }


      
        private void Sdk_OnTagNotRecognizedEvent(object sender, INfcApi.NfcApiEventArgs e)
        {
            LOG.Info("Tag not recognized. ");

            Tag t = new Tag();
            t.Tag_Type = TALNOLIO_SDK_Common.Types.TagType.NCaltetec3;
            INfcApi.NfcApiEventArgs a = new INfcApi.NfcApiEventArgs(e.Device, t);

            LOG.Info("Force write as NTAG213.");
            Sdk_OnTagSuccessfulReadEvent(sender, a);
        }

        private void Sdk_OnReaderDisconnected(object sender, INfcApi.NfcApiEventArgs e)
        {
            UpdateStatusConsole(Properties.Resources.writeWindow_DeviceRemoved);
        }

        /// <summary>
        /// Read and write errors are only logged at debug level; the status text does not change.
        /// </summary>
        private void Sdk_OnErrorWhileTagReadingEvent(object sender, INfcApi.NfcApiEventArgs e)
        {
            LOG.Debug("OnErrorWhileTagReadingEvent triggert");
        }

        private void Sdk_OnErrorWhileTagWritingEvent(object sender, INfcApi.NfcApiEventArgs e)
        {
            LOG.Debug("OnErrorWhileTagWritingEvent triggert");
        }

        /// <summary>
        /// Sets the model to write and shows its title, tag type and NDEF size.
        /// </summary>
        private void UpdateTag(BaseTag tag)
        {
            tagModelToWrite = tag;
            TagDataTitleBlock.Text = tag.title;
            TagSizeTextBlock.Text = tag.tagType + " / " + tag.sizeNDEF;
        }

        /// <summary>
        /// Only the exact forms "{uid}" and "{UID}" are replaced; "{Uid}" stays as it is.
        /// </summary>
        private string resolveSpecialPlaceholders(string tagString, Tag tagToWrite)
        {
            tagString = tagString.Replace("{uid}", tagToWrite.UID);
            tagString = tagString.Replace("{UID}", tagToWrite.UID);
            return tagString;
        }

        private string copyTag(Tag tagToWrite)
        {
            string readText = NdefUtil.GetPlainTextAsString(((TagPcsc)tagToWrite).NdefMessage);

            string original = "\"tagId\":\"" + tagToWrite.UID + "\"";
            readText = readText.Replace("\"tagId\":\"\"", original);
            return readText;
        }


        /// <summary>
        /// max is shown only while noMax is false; with n 2 and max 3 the counter reads "Tag 2 of
        /// 3" in the resource wording.
        /// </summary>
        private void UpdateCounter(int n, int max, int total)
        {
            if (noMax)
            {
                MethodInvoker method = () => { CounterCurrent.Content = Properties.Resources.writeWindow_written + ": " + n; };
                MethodInvoker method2 = () => { CounterTotal.Content = total + " " + Properties.Resources.writeWindow_totalWritten; };

                StatusFenster.Dispatcher.Invoke(method);
                StatusFenster.Dispatcher.Invoke(method2);
            }
            else
            {
                MethodInvoker method = () => { CounterCurrent.Content = Properties.Resources.writeWindow_Tag + " " + n + " " + Properties.Resources.writeWindow_Of + " " + max; };
                MethodInvoker method2 = () => { CounterTotal.Content = total + " " + Properties.Resources.writeWindow_totalWritten; };

                StatusFenster.Dispatcher.Invoke(method);
                StatusFenster.Dispatcher.Invoke(method2);
            }
        }

        /// <summary>
        /// One-based position: the third of five entries shows "3 / 5"; a model not in the list
        /// gives "0 / 5".
        /// </summary>
        private void UpdatePositionConsole()
        {
            TagListPosition.Text = (listOfTags.IndexOf(tagModelToWrite) + 1) + " / " + listOfTags.Count;
        }

        /// <summary>
        /// Marshals to the UI thread, so SDK callbacks may call it.
        /// </summary>
        private void UpdateStatusConsole(string text)
        {
            MethodInvoker method = () => { StatusFenster.Text = text; };

            StatusFenster.Dispatcher.Invoke(method);
        }

        /// <summary>
        /// The lock notice is shown only while locking is on; opacity 0 hides the empty label.
        /// </summary>
        private void UpdateOptionsInfo()
        {
            if (writelock)
            {
                OptionsInfo.Content = Properties.Resources.writeWindow_optionsInfo_writelock;
                OptionsInfo.Opacity = 1;
            }
            else
            {
                OptionsInfo.Content = "";
                OptionsInfo.Opacity = 0;
            }
        }

        private void JumpTagsCountField_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = numberRegex.IsMatch(e.Text);
        }

        /// <summary>
        /// The count goes up on every call, even while jump-to-next is off. So a count built up
        /// earlier can cause a jump on the very next call once the option is enabled. Example: with
        /// the field set to 3, the third call resets the count to 0 and moves to the next list
        /// entry. The field is read on each call.
        /// </summary>
        private void HandleJump()
        {
            toWritebeforeJump += 1;
            if (jumpToNext)
            {
                if (toWritebeforeJump >= JumpCount())
                {
                    toWritebeforeJump = 0;
                    currentCount = 1;
                    UpdateCounter(currentCount, JumpCount(), totalCount);
                    UpdatePositionConsole();
                    nextTag();
                }
            }
        }

        /// <summary>
        /// The number in the jump field. A field that holds no whole number, such as an empty one
        /// or "-", counts as 1, the field's start value.
        /// </summary>
        private int JumpCount()
        {
            return Int32.TryParse(jumpTagsCountField.Text, out int count) ? count : 1;
        }

        /// <summary>
        /// Close raises OnWindowClosing, which stops the motor again and may still cancel the
        /// close.
        /// </summary>
        private void CloseButtonOnClick(object sender, RoutedEventArgs e)
        {
            control.StopMotor();
            this.Close();
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // The motor is stopped before asking, so the machine stands still while the user
                // decides. Answering No cancels the close and restarts it, with activeMotor still
                // true, unless the run was paused (Start is enabled only then).
                control.StopMotor();
                if (activeMotor)
                {
                    System.Windows.Forms.DialogResult dia = System.Windows.Forms.MessageBox.Show("Der Kodiervorgang ist noch nicht abgeschlossen. Möchten Sie den Vorgang abbrechen ? ", "Warnhinweis", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (dia == System.Windows.Forms.DialogResult.No)
                    {
                        e.Cancel = true;
                        if (!StartButton.IsEnabled)
                        {
                            control.StartMotor(stepmode, startspeed, velocity);
                        }
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex, "Could not stop the motor");
            }

            // Closing the writer releases the session file; later writes in this dialog cannot
            // happen once it closes.
            if (streamwriter != null)
            {
                try
                {
                    streamwriter.Close();
                }
                catch (Exception ex)
                {
                    LOG.Error(ex, "Could not close stream writer");
                }
            }

            // Stops the SDK events for the selected readers so no tag is handled after the window
            // is gone.
            try
            {
                sdk.StopMonitoring(selected);
            }
            catch (Exception ex)
            {
                LOG.Error(ex, "Could not close sdk monitor.");
            }
        }

        /// <summary>
        /// Each option handler ignores an indeterminate checkbox, saves the new value to the
        /// settings and re-reads it into the field, so the choice also holds for the next dialog.
        /// </summary>
        private void LocktagOnClick(object sender, RoutedEventArgs e)
        {
            if (locktag.IsChecked.HasValue)
            {
                Properties.Settings.Default.writelock = locktag.IsChecked.Value;
                Properties.Settings.Default.Save();

                writelock = Properties.Settings.Default.writelock;

                UpdateOptionsInfo();
            }
        }

        private void OverridetagOnClick(object sender, RoutedEventArgs e)
        {
            if (overridetag.IsChecked.HasValue)
            {
                Properties.Settings.Default.overrideTags = overridetag.IsChecked.Value;
                Properties.Settings.Default.Save();

                overrideTags = Properties.Settings.Default.overrideTags;
            }
        }

        private void WriteonceOnClick(object sender, RoutedEventArgs e)
        {
            if (writeonce.IsChecked.HasValue)
            {
                Properties.Settings.Default.writejustonce = writeonce.IsChecked.Value;
                Properties.Settings.Default.Save();

                writejustonce = Properties.Settings.Default.writejustonce;
            }
        }

        /// <summary>
        /// Moves one entry up the list; at the first entry nothing happens. Clearing
        /// currentTagWritten lets write-once accept a tag for the new entry.
        /// </summary>
        private void BackButtonOnClick(object sender, RoutedEventArgs e)
        {
            if (listOfTags.IndexOf(tagModelToWrite) - 1 >= 0)
            {
                tagModelToWrite = listOfTags[listOfTags.IndexOf(tagModelToWrite) - 1];
                UpdateTag(tagModelToWrite);
                parent.selectTag(tagModelToWrite);
                UpdatePositionConsole();
                currentTagWritten = false;
            }
        }

        private void NextButtonOnClick(object sender, RoutedEventArgs e)
        {
            nextTag();
        }

        /// <summary>
        /// Moves one entry down; at the last entry nothing changes, though HandleJump has already
        /// reset its counters before calling this.
        /// </summary>
        private void nextTag()
        {
            if (listOfTags.IndexOf(tagModelToWrite) + 1 < listOfTags.Count)
            {
                tagModelToWrite = listOfTags[listOfTags.IndexOf(tagModelToWrite) + 1];
                UpdateTag(tagModelToWrite);
                parent.selectTag(tagModelToWrite);
                UpdatePositionConsole();
                currentTagWritten = false;
            }
        }

        /// <summary>
        /// Enabling sets the count to 1 and switches the counter to "Tag n of max"; disabling sets
        /// it back to 0 and to "written: n". The count toward the next jump is kept either way.
        /// </summary>
        private void JumpToNext_OnClick(object sender, RoutedEventArgs e)
        {
            if (jumpToNextCheckbox.IsChecked.HasValue)
            {
                currentCount = 1;
                jumpToNext = jumpToNextCheckbox.IsChecked.Value;
                noMax = !(jumpToNext);
                if (noMax)
                    currentCount = 0;
            }


            this.Dispatcher.Invoke(new Action(() => UpdateCounter(currentCount, JumpCount(), totalCount)));
        }

        /// <summary>
        /// A fresh start resets the counter, reads the limit, clears the log text and starts
        /// monitoring; after Pause, activeMotor is still true, so only the motor restarts.
        /// </summary>
        private void Start_Clicked(object sender, RoutedEventArgs e)
        {
            if (activeMotor == false)
            {
                try
                {
                    currentCount = 0;
                    UpdateCounter(currentCount, JumpCount(), totalCount);

                    // The field's Value is null when it is empty, so .Value throws here. The catch
                    // then marks the field red, reports the missing limit and leaves the motor off.
                    counterLimit = counterLimitField.Value.Value;
                    UpdateWriteLog(string.Empty, true);
                    sdk.StartMonitoring(selected);
                }
                catch
                { 
                    counterLimitField.BorderBrush = System.Windows.Media.Brushes.Red; 
                    UpdateStatusConsole(Properties.Resources.writeWindow_codingmachine_missingLimit); 
                    return;
                }
            }
            StartButton.IsEnabled = false;
            control.StartMotor(stepmode, startspeed, velocity);
            activeMotor = true;
        }

        /// <summary>
        /// Only the motor stops: activeMotor, the limit and the counters stay, so Start resumes the
        /// same run.
        /// </summary>
        private void Pause_Clicked(object sender, RoutedEventArgs e)
        {
            control.StopMotor();
            StartButton.IsEnabled = true;
            UpdateStatusConsole(Properties.Resources.writeWindow_codingmachine_paused);

        }
        private void Stop_Clicked(object sender, RoutedEventArgs e)
        {
            EndRun(Properties.Resources.writeWindow_codingmachine_stopped);
        }

        /// <summary>
        /// Ends a coding run, by Stop or at the limit, and shows the given status.
        /// </summary>
        private void EndRun(string status)
        {
            // Monitoring keeps running, and a later Start calls StartMonitoring again with the
            // same readers.
            control.StopMotor();
            activeMotor = false;
            StartButton.IsEnabled = true;
            codingCounter = 0;
            successCounter = 0;
            UpdateStatusConsole(status);

        }

        /// <summary>
        /// Any change of the limit clears the red border from a failed Start and shows the waiting
        /// text again.
        /// </summary>
        private void CounterLimitField_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            counterLimitField.BorderBrush = System.Windows.Media.Brushes.Black;
            UpdateStatusConsole(Properties.Resources.writeWindow_waitingForTag);
        }

    }
}
