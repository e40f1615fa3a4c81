/*
 * Runs a duplicate-file search from one window: the user picks a folder and a filter, and
 * btnStart_Click runs two background workers in turn, BWList to list the files and BWCheck to
 * group the duplicates. While each worker runs, the handler polls the worker's completed flag and
 * keeps the window responsive with DoEvents. The resulting groups are flattened into fldup, which
 * is bound to lstBxFiles; the check, uncheck and delete buttons all work on that list, and
 * BWDelete removes the checked files. Settings and histories live in appdata, which is written to
 * disk through app.SerializeToXMLSingle whenever they change and again on closing. The stop flag
 * and tmpfiles are shared between the UI loops and rateThread, which shows a files-per-second
 * figure.
 */
using System;
using System.Windows;

using Microsoft.VisualBasic;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

using System.Windows.Threading; // in order to use DispatcherTimer

using System.Windows.Media.Animation;
using System.Windows.Input;

using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms; // in order to add to the namespaces Application.DoEvents()
using System.Threading;



using Duplicate_File_Lord.Data;
using Duplicate_File_Lord.Windows;
using Duplicate_File_Lord.Classes;
using System.Xml.Serialization;

namespace Duplicate_File_Lord
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Receives error messages from the elapsed-time tick, the update check and the failed
        /// Process.Start calls in this window.
        /// </summary>
        Logger log = new Logger();

        /// <summary>
        /// Runs ScannedFilesPerSec during each scan pass. A new thread is created for every pass,
        /// and it is aborted when the pass ends or when stop is set.
        /// </summary>
        System.Threading.Thread rateThread;
        /// <summary>
        /// Count of files handled in the current pass. The UI polling loops write it and rateThread
        /// reads it to work out the rate. It is reset to 0 before each pass and on stop.
        /// </summary>
        int tmpfiles;

        // history
        ArrayList HistoryFolders = new ArrayList();
        /// <summary>
        /// Filter patterns used before, kept in step with cmbxFilters.Items. Window_Loaded replaces
        /// this list with the one saved in appdata, or with an empty list if none was saved.
        /// </summary>
        ArrayList HistoryFilters = new ArrayList();

        // first scan
        ArrayList ScannedFileNames = new ArrayList();
        /// <summary>
        /// Results of the first pass. They are replaced by the BWList worker's lists when it
        /// completes, and are handed unchanged to BWCheck for the second pass.
        /// </summary>
        ArrayList ScannedFileLength = new ArrayList();
        ArrayList ScannedFileLastTime = new ArrayList();
        ArrayList ScannedFileFullNames = new ArrayList();
        // second check
        ArrayList DupsFileNames = new ArrayList();

        // index,names,date,size
        List<FileDup> fldup = new List<FileDup>();

        // time
        TimeSpan ExecutionTime;
        /// <summary>
        /// Set when a scan starts. dispatcherTimer_Tick subtracts it from the current time to show
        /// the elapsed time.
        /// </summary>
        DateTime ExecutionStartTime;
        DateTime ExecutionStopTime;

        // stop
        bool stop = false;

        // completed files in history
        ArrayList CompletedHstr = new ArrayList();
        /// <summary>
        /// Loaded from appdata in Window_Loaded and handed to BWDelete. CompletedHstr, declared
        /// just above, gains one '?'-joined record per finished scan when keepCompleted is on.
        /// </summary>
        ArrayList DeletedHstr = new ArrayList();

        // updater
        public DispatcherTimer dTimer = new DispatcherTimer();

        /// <summary>
        /// Replaced in Window_Loaded by a timer that ticks every 2 s. dispatcherUpdater_Tick stops
        /// it on every path, so each Start leads to at most one update check.
        /// </summary>
        public DispatcherTimer dUpdater = new DispatcherTimer();
        /// <summary>
        /// True only from btnCheckUpdate_Click until the end of the next update tick. It forces a
        /// check even when autoUpDate is off, and it enables the "newer" and "most recent"
        /// messages.
        /// </summary>
        bool updateRequested = false;

        // tray icon
        System.Windows.Forms.NotifyIcon ntfIcon = new System.Windows.Forms.NotifyIcon();

        /// <summary>
        /// Fills appdata in Start at load time. SerializeToXMLSingle writes appdata to app.output
        /// each time settings or histories change.
        /// </summary>
        ApplicationData app = new ApplicationData();
        /// <summary>
        /// The one settings object for the window. The same instance is passed to Settings,
        /// History, BWCheck and BWDelete.
        /// </summary>
        AppData appdata = new AppData();

        // update status panel
        string ADFL1Status
        {
            // These ADFL properties read and write text blocks directly, so they may be used only
            // on the UI thread. rateThread goes through TxtBlChange instead.
            get { return txtblStatus.Text; }
            set { txtblStatus.Text = value; }
        }
        string ADFL2Files
        {
            get { return txtblFiles.Text; }
            set { txtblFiles.Text = value; }
        }
        string ADFL3Calculated
        {
            get { return txtblCalculated.Text; }
            set { txtblCalculated.Text = value; }
        }
        string ADFL4Found
        {
            get { return txtblFound.Text; }
            set { txtblFound.Text = value; }
        }
        string ADFL5FPS
        {
            get { return txtblFperS.Text; }
            set { txtblFperS.Text = value; }
        }
        string ADFL6Persentance
        {
            get { return txtblPersentance.Text; }
            set { txtblPersentance.Text = value; }
        }
        string ADFL7TimeElapsed
        {
            get { return txtblTimeElapsed.Text; }
            set { txtblTimeElapsed.Text = value; }
        }
        string ADFL8Size
        {
            get { return txtblsize.Text; }
            set { txtblsize.Text = value; }
        }
        /// <summary>
        /// Builds only the XAML content. All other setup waits for Window_Loaded.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }

        #region Window Methods
        /// <summary>
        /// Copies the histories and the window position into appdata and saves them before the
        /// optional closing dialog. It saves a second time so that the dialog's showagain answer is
        /// also stored, then removes the tray icon.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            appdata.HistoryFolders = HistoryFolders;
            appdata.HistoryFilters = HistoryFilters;

            appdata.LocationX = this.Left;
            appdata.LocationY = this.Top;

            app.SerializeToXMLSingle(appdata, app.output);

            // mClosing false means the closing dialog should still be shown. Its showagain result
            // becomes the new value of the flag.
            if (!appdata.mClosing)
            {
                Closing f = new Closing();
                f.Owner = this;
                f.A1ViewShowAgain = Visibility.Visible;
                f.ShowDialog();

                appdata.mClosing = f.showagain;
            }
            app.SerializeToXMLSingle(appdata, app.output);

            // Takes the icon out of the tray, so none is left behind after the program ends.
            ntfIcon.Dispose();

        }

        /// <summary>
        /// Setup order: load the settings, pass the first-run gate, clear the log, fill the combos
        /// from history, then start the update timer and the tray icon. Returning early on a
        /// refused first run means neither the timer nor the icon is ever created.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // CenterScreen is the default. app.Start can replace it through the ref parameter
            // while it fills appdata.
            WindowStartupLocation startupLocation = WindowStartupLocation.CenterScreen;
            app.Start(ref appdata, ref startupLocation);
            this.WindowStartupLocation = startupLocation;

            // startUp false marks a first run. The StartUp dialog must be accepted once; accepting
            // saves the flag, and refusing closes the window.
            if (!appdata.startUp)
            {
                StartUp smw = new StartUp();
                smw.Owner = this;
                smw.ShowDialog();

                if (smw.DialogResult == true)
                {
                    appdata.startUp = true;
                    app.SerializeToXMLSingle(appdata, app.output);
                }
                else
                {
                    // Nothing more is set up, so no tray icon is shown for a closed window.
                    this.Close();
                    return;
                }
            }
            else
            {
                // The saved position is restored only on later runs. A first run keeps the startup
                // location chosen above.
                this.Left = appdata.LocationX;
                this.Top = appdata.LocationY;
            }

            // clear log file
            System.IO.File.WriteAllText(Environment.CurrentDirectory + @"\Data\log.txt", "");


            // The product name from the assembly information is used for both the custom title
            // text block and the window title.
            txtblTitle.Text = System.Windows.Forms.Application.ProductName;
            this.Title = System.Windows.Forms.Application.ProductName;


            // Saved histories can come back null, for example when none were ever stored. In that
            // case an empty list is used, so later Add and Clear calls have an object to work on.
            HistoryFolders = appdata.HistoryFolders;
            if (HistoryFolders != null)
            {
                for (int i = 0; i <= HistoryFolders.Count - 1; i++)
                    cmbxFolders.Items.Add(HistoryFolders[i].ToString());

                // Restores the folder used in the last scan as the combo's text, even if it is not
                // selected from the list.
                cmbxFolders.Text = appdata.LatestFolder;
            }
            else HistoryFolders = new ArrayList();

            HistoryFilters = appdata.HistoryFilters;
            if (HistoryFilters != null)
            {
                for (int i = 0; i <= HistoryFilters.Count - 1; i++) cmbxFilters.Items.Add(HistoryFilters[i].ToString());
                cmbxFilters.Text = appdata.LatestFilter;
            }
            else HistoryFilters = new ArrayList();


            // Same null handling for the completed and deleted histories. DeletedHstr is later
            // handed to BWDelete.
            CompletedHstr = appdata.CompletedHistory;
            if (CompletedHstr == null) CompletedHstr = new ArrayList();

            DeletedHstr = appdata.DeletedHistory;
            if (DeletedHstr == null) DeletedHstr = new ArrayList();



            // The first tick comes 2 s after load. dispatcherUpdater_Tick then decides whether to
            // check or just stop.
            dUpdater = new DispatcherTimer();
            dUpdater.Tick += new EventHandler(dispatcherUpdater_Tick);
            dUpdater.Interval = new TimeSpan(0, 0, 2);
            dUpdater.Start();

            // The tray icon is read from the Data folder under the current directory.
            // Left-clicking it toggles the window through notifyicon_click.
            ntfIcon.Icon = new System.Drawing.Icon(Environment.CurrentDirectory + @"\Data\dfl.ico");
            ntfIcon.Visible = true;

            // Attach a MouseClick event handler to the NotifyIcon object.
            ntfIcon.Text = "Duplicate File Lord";
            ntfIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyicon_click);
        }

        // for window drag
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // The base handler runs first. DragMove then lets the user drag the window by any area
            // that does not handle the left button itself.
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }
        #endregion


        /// <summary>
        /// A left click toggles between hidden and visible. The WinForms MouseButtons value and the
        /// WPF MouseButton value are compared as strings, and both print "Left", which is how the
        /// two enum types are matched.
        /// </summary>
        private void notifyicon_click(object iSender, System.Windows.Forms.MouseEventArgs iEventArgs)
        {
            if (iEventArgs.Button.ToString() == MouseButton.Left.ToString())
            {
                if (this.Visibility == System.Windows.Visibility.Hidden)
                {
                    this.Visibility = System.Windows.Visibility.Visible;
                    // Setting Topmost to true and straight back to false brings the window to the
                    // front without leaving it pinned above other windows.
                    this.Topmost = true;
                    this.Topmost = false;
                }
                else
                {
                    this.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        #region Buttons
        /// <summary>
        /// Goes through Window_Closing, so settings are saved and the tray icon is removed.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Hides the window instead of minimising it. The tray icon is then the only way to show it
        /// again.
        /// </summary>
        private void btnMinimise_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Sets the flag that the polling loops in btnStart_Click and btnDeleteChecked_Click, and
        /// rateThread, check on each pass. Those loops cancel their worker and return without
        /// restoring the controls, so the elapsed timer is stopped and the controls are re-enabled
        /// here.
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            stop = true;

            dTimer.Stop();
            btnStop.IsEnabled = false;
            EnableDisableControls(true);
        }

        /// <summary>
        /// After confirmation, empties the folder history, the combo items and LatestFolder, and
        /// saves at once so the next load starts empty.
        /// </summary>
        private void btnClearFolders_Click(object sender, RoutedEventArgs e)
        {
            MessageForm mf = new MessageForm();
            mf.AMessage1Title = "Attention";
            mf.AMessage2VisibleOK = System.Windows.Visibility.Visible;
            mf.AMessage3VisibleCancel = System.Windows.Visibility.Visible;
            mf.AMessage4Message = "You are about to clear all folder history. Proceed?";
            mf.AMessage5OKToolTip = "Yes";
            mf.AMessage6CancelToolTip = "No";
            mf.Owner = this;
            mf.ShowDialog();

            if (mf.DialogResult == true)
            {
                HistoryFolders.Clear();
                cmbxFolders.Items.Clear();

                appdata.HistoryFolders = HistoryFolders;
                appdata.LatestFolder = "";
                app.SerializeToXMLSingle(appdata, app.output);
            }
        }

        /// <summary>
        /// Same as the folder clearing, for filter history and LatestFilter.
        /// </summary>
        private void btnClearFilters_Click(object sender, RoutedEventArgs e)
        {
            MessageForm mf = new MessageForm();
            mf.AMessage1Title = "Attention";
            mf.AMessage2VisibleOK = System.Windows.Visibility.Visible;
            mf.AMessage3VisibleCancel = System.Windows.Visibility.Visible;
            mf.AMessage4Message = "You are about to clear all filter history. Proceed?";
            mf.AMessage5OKToolTip = "Yes";
            mf.AMessage6CancelToolTip = "No";
            mf.Owner = this;
            mf.ShowDialog();

            if (mf.DialogResult == true)
            {
                HistoryFilters.Clear();
                cmbxFilters.Items.Clear();

                appdata.HistoryFilters = HistoryFilters;
                appdata.LatestFilter = "";
                app.SerializeToXMLSingle(appdata, app.output);
            }
        }
        /// <summary>
        /// Re-marks the scan results by comparing each row with the row just before it. Row 0 is
        /// never checked because the loop starts at 1. For example, with rows A(x.txt, 10),
        /// B(x.txt, 10) and C(y.txt, 10), and only lengthCheck on: B is checked and C is not,
        /// because the names differ. With filenameCheck off, B and C are both checked because only
        /// lengths are compared.
        /// </summary>
        private void btnCheckDuplicates_Click(object sender, RoutedEventArgs e)
        {
            if (fldup.Count > 0)
            {
                if (appdata.filenameCheck)
                {
                    // Clears every mark first, so that only rows matching their predecessor end up
                    // checked. fldup is known to be non-empty here, so no error dialog appears.
                    btnUncheckAll_Click(sender, e);

                    List<FileDup> bl = new List<FileDup>();
                    // Setting ItemsSource to a different list first makes the later assignment of
                    // fldup a real change. The ListBox then rebuilds its rows and shows the new
                    // check marks, since List<T> raises no change notifications.
                    lstBxFiles.ItemsSource = bl;

                    for (int i = 1; i <= fldup.Count - 1; i++)
                    {

                        FileDup cell1 = fldup[i - 1];
                        FileDup cell2 = fldup[i];

                        if (cell1.ADuplicate3Name == cell2.ADuplicate3Name)
                        {
                            // The four combinations of lengthCheck and lastWriteTimeCheck decide
                            // which fields must also match. With neither set, an equal name is
                            // enough. All fields are compared as strings.
                            if (appdata.lengthCheck && appdata.lastWriteTimeCheck)
                            {
                                if (cell1.ADuplicate4Length == cell2.ADuplicate4Length
                                && cell1.ADuplicate5LastWrt == cell2.ADuplicate5LastWrt)
                                {
                                    cell2.ADuplicate2Checkd = true;
                                    fldup[i] = cell2;
                                }
                            }
                            else if (appdata.lengthCheck && !appdata.lastWriteTimeCheck)
                            {
                                if (cell1.ADuplicate4Length == cell2.ADuplicate4Length)
                                {
                                    cell2.ADuplicate2Checkd = true;
                                    fldup[i] = cell2;
                                }
                            }
                            else if (!appdata.lengthCheck && appdata.lastWriteTimeCheck)
                            {
                                if (cell1.ADuplicate5LastWrt == cell2.ADuplicate5LastWrt)
                                {
                                    cell2.ADuplicate2Checkd = true;
                                    fldup[i] = cell2;
                                }
                            }
                            else
                            {
                                cell2.ADuplicate2Checkd = true;
                                fldup[i] = cell2;
                            }

                            
                        }
                    }

                    lstBxFiles.ItemsSource = fldup;
                }
                else
                {
                    // filenameCheck off: rows are marked on equal length alone, whatever their
                    // names.
                    btnUncheckAll_Click(sender, e);

                    List<FileDup> bl = new List<FileDup>();
                    lstBxFiles.ItemsSource = bl;

                    for (int i = 1; i <= fldup.Count - 1; i++)
                    {

                        FileDup cell1 = fldup[i - 1];
                        FileDup cell2 = fldup[i];

                        if (cell1.ADuplicate4Length == cell2.ADuplicate4Length)
                        {
                            cell2.ADuplicate2Checkd = true;
                            fldup[i] = cell2;
                        }
                    }

                    lstBxFiles.ItemsSource = fldup;
                }



            }
            else
            {
                // Nothing has been scanned yet, so there is nothing to mark.
                MessageForm mf = new MessageForm();
                mf.AMessage1Title = "Error";
                mf.AMessage2VisibleOK = System.Windows.Visibility.Visible;
                mf.AMessage3VisibleCancel = System.Windows.Visibility.Collapsed;
                mf.AMessage4Message = "You have choosen to check all duplicate files. First you have to perform a scan.";
                mf.Owner = this;
                mf.ShowDialog();
            }
        }

        /// <summary>
        /// Sets every row to unchecked and rebinds the list through an empty list so the display
        /// refreshes. btnCheckDuplicates_Click also calls it to reset the marks.
        /// </summary>
        private void btnUncheckAll_Click(object sender, RoutedEventArgs e)
        {
            List<FileDup> bl = new List<FileDup>();
            lstBxFiles.ItemsSource = bl;

            if (fldup.Count > 0)
            {
                for (int i = 0; i <= fldup.Count - 1; i++)
                {
                    FileDup cell = fldup[i];
                    cell.ADuplicate2Checkd = false;
                    fldup[i] = cell;
                }
                lstBxFiles.ItemsSource = fldup;
            }
            else
            {
                MessageForm mf = new MessageForm();
                mf.AMessage1Title = "Error";
                mf.AMessage2VisibleOK = System.Windows.Visibility.Visible;
                mf.AMessage3VisibleCancel = System.Windows.Visibility.Collapsed;
                mf.AMessage4Message = "You have choosen to uncheck all files. First you have to perform a scan.";
                mf.Owner = this;
                mf.ShowDialog();
            }
        }

        /// <summary>
        /// Same as btnUncheckAll_Click, but marks every row, including each group's first row.
        /// </summary>
        private void btnCheckAll_Click(object sender, RoutedEventArgs e)
        {
            List<FileDup> bl = new List<FileDup>();
            lstBxFiles.ItemsSource = bl;

            if (fldup.Count > 0)
            {
                for (int i = 0; i <= fldup.Count - 1; i++)
                {
                    FileDup cell = fldup[i];
                    cell.ADuplicate2Checkd = true;
                    fldup[i] = cell;
                }
                lstBxFiles.ItemsSource = fldup;
            }
            else
            {
                MessageForm mf = new MessageForm();
                mf.AMessage1Title = "Error";
                mf.AMessage2VisibleOK = System.Windows.Visibility.Visible;
                mf.AMessage3VisibleCancel = System.Windows.Visibility.Collapsed;
                mf.AMessage4Message = "You have choosen to check all files. First you have to perform a scan.";
                mf.Owner = this;
                mf.ShowDialog();
            }
        }

        /// <summary>
        /// The whole scan runs inside this handler on the UI thread. The window stays responsive
        /// only through the DoEvents calls in the polling loops. Nothing happens if the folder text
        /// is not an existing directory.
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (Directory.Exists(cmbxFolders.Text))
            {
                // Every control except Stop is disabled, so Stop is the only way to interrupt the
                // scan.
                EnableDisableControls(false);
                btnStop.IsEnabled = true;

                ClearStats();
                ClearFiles();
                ClearArrayLists();
                stop = false;

                String f = "";
                String filter = "";

                // A folder typed by hand that is not in the combo yet is added to the history and
                // saved right away.
                if (!cmbxFolders.Items.Contains(cmbxFolders.Text))
                {
                    HistoryFolders.Add(cmbxFolders.Text);

                    appdata.HistoryFolders = HistoryFolders;
                    app.SerializeToXMLSingle(appdata, app.output);

                    cmbxFolders.Items.Add(cmbxFolders.Text);
                }
                f = cmbxFolders.Text;

                // An empty filter becomes "*.*" and is also written into the combo, so it is the
                // text saved to the history below.
                if (cmbxFilters.Text == "")
                {
                    filter = "*.*";
                    cmbxFilters.Text = "*.*";
                }

                if (!cmbxFilters.Items.Contains(cmbxFilters.Text))
                {
                    HistoryFilters.Add(cmbxFilters.Text);

                    appdata.HistoryFilters = HistoryFilters;
                    app.SerializeToXMLSingle(appdata, app.output);

                    cmbxFilters.Items.Add(cmbxFilters.Text);
                }
                filter = cmbxFilters.Text;

                // Saving the latest folder and filter lets the next Window_Loaded put them back
                // into the combos.
                appdata.LatestFilter = filter;
                appdata.LatestFolder = f;
                app.SerializeToXMLSingle(appdata, app.output);

                //timer for time elapsed
                dTimer = new DispatcherTimer();
                // A new timer is made for every scan and ticks every 100 ms to refresh the elapsed
                // time. It is stopped when the scan completes or by btnStop_Click.
                dTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                dTimer.Start();
                ExecutionStartTime = DateTime.Now;


                tmpfiles = 0;
                ADFL1Status = "Scanning Folder...";
                // The total is not known during listing, so the bar climbs one step per loop pass
                // and wraps from 100 back to 0 as an activity indicator.
                pbStatus.Maximum = 100;
                pbStatus.Value = 0;
                long tmpsize = 0;



                // FIRST PASS
                BWList bwl = new BWList();
                // Starts the listing worker. Its progress is read through cntr and completed, and
                // its results through the four lists.
                bwl.Start(filter, tmpsize, f);

                // The rate thread is started after the worker and reads tmpfiles, which the loop
                // below keeps updated.
                rateThread = new Thread(new ThreadStart(ScannedFilesPerSec));
                rateThread.Name = "FPS";
                rateThread.SetApartmentState(ApartmentState.STA);
                rateThread.Start();



                // Each pass of this loop advances the bar, checks stop, pumps pending messages,
                // and copies the worker's counter. It ends once bwl.completed is true.
                do
                {
                    if (pbStatus.Value == pbStatus.Maximum) pbStatus.Value = 0;
                    pbStatus.Value = pbStatus.Value + 1;

                    if (stop == true)
                    {
                        // On stop, the rate thread is aborted, the worker is asked to cancel, and
                        // the panel is reset. The handler returns before any results are copied.
                        rateThread.Abort();
                        bwl.bw.CancelAsync();

                        pbStatus.Maximum = 100;
                        pbStatus.Value = 0;
                        tmpfiles = 0;
                        ClearStats();

                        return;
                    }

                    // do not freeze window
                    DoEvents();

                    // The worker's counter is shown in the panel and copied to tmpfiles for the
                    // rate thread.
                    ADFL2Files = bwl.cntr.ToString();
                    tmpfiles = bwl.cntr;

                } while (bwl.completed == false);

                // The window's lists are replaced by the worker's lists. ClearArrayLists on the
                // next scan then works on these same objects.
                if (bwl.completed == true)
                {
                    ADFL2Files = bwl.ScannedFileNames.Count.ToString();
                    ScannedFileFullNames = bwl.ScannedFileFullNames;
                    ScannedFileLastTime = bwl.ScannedFileLastTime;
                    ScannedFileLength = bwl.ScannedFileLength;
                    ScannedFileNames = bwl.ScannedFileNames;
                }

                // perform one last 'tick'
                pbStatus.Value = 100;

                // The first rate thread is ended before the second pass starts a new one.
                rateThread.Abort();

                // SECOND PASS

                tmpfiles = 0;
                ADFL1Status = "Calculating Files...";
                ADFL6Persentance = "0%";

                // The maximum is the number of listed files, so the value bw1.calculated fills the
                // bar in proportion to the work done.
                pbStatus.Maximum = ScannedFileNames.Count;
                pbStatus.Value = 0;
                tmpsize = 0;

                BWCheck bw1 = new BWCheck();
                bw1.ScannedFileFullNames = ScannedFileFullNames;
                bw1.ScannedFileLastTime = ScannedFileLastTime;
                bw1.ScannedFileLength = ScannedFileLength;
                bw1.ScannedFileNames = ScannedFileNames;
                bw1.appdata = appdata;
                // BWCheck receives the first-pass lists and appdata before Start. Its counter and
                // completed flag are polled below in the same way as the first pass.
                bw1.Start();

                rateThread = new Thread(new ThreadStart(ScannedFilesPerSec));
                rateThread.Name = "FPS";
                rateThread.SetApartmentState(ApartmentState.STA);
                rateThread.Start();

                do
                {
                    if (pbStatus.Value == pbStatus.Maximum) pbStatus.Value = 0;
                    pbStatus.Value = bw1.calculated;

                    if (stop == true)
                    {
                        rateThread.Abort();
                        bw1.bw.CancelAsync();

                        pbStatus.Maximum = 100;
                        pbStatus.Value = 0;
                        tmpfiles = 0;
                        ClearStats();

                        return;
                    }

                    // do not freeze window
                    DoEvents();

                    ADFL3Calculated = bw1.calculated.ToString();
                    tmpfiles = bw1.calculated;

                    // The int product is divided by the double Maximum. For example, with 37 of
                    // 120 files done, 3700 / 120 is 30.83, which formats as "30.8%". With 5 of
                    // 1000 done, it shows "00.5%".
                    ADFL6Persentance = String.Format("{0:00.0}", (100 * tmpfiles) / pbStatus.Maximum) + "%";

                } while (bw1.completed == false);

                if (bw1.completed == true)
                {
                    // DuplicatesFileNames holds one ArrayList per group of duplicates.
                    // duplicatesSize is shown through Methods.FileSize.
                    ADFL3Calculated = bw1.ScannedFileNames.Count.ToString();
                    DupsFileNames = bw1.DuplicatesFileNames;

                    ADFL8Size = new Methods().FileSize(bw1.duplicatesSize);
                }

                pbStatus.Maximum = 100;
                pbStatus.Value = 100;
                ADFL6Persentance = "100%";

                rateThread.Abort();

                // fldup is rebuilt from the groups. Each group's first entry becomes a black,
                // unchecked row and each later entry becomes a red, checked row.
                fldup.Clear();

                int cntr = 0;

                for (int i = 0; i <= DupsFileNames.Count - 1; i++)
                {
                    if (stop == true)
                    {
                        // restore status stats
                        ClearStats();
                        return;
                    }
                    ArrayList tmpDups = (ArrayList)DupsFileNames[i];

                    // Each entry is split on '?' into name, length, last write time and full name.
                    // '?' cannot occur in Windows file paths, so a path does not split into extra
                    // fields.
                    string[] prev = tmpDups[0].ToString().Split('?');
                    fldup.Add(new FileDup
                    {
                        ADuplicate3Name = prev[0],
                        ADuplicate4Length = prev[1],
                        ADuplicate5LastWrt = prev[2],
                        ADuplicate6FullName = prev[3],
                        ADuplicate2Checkd = false,
                        ADuplicate1CLR = new SolidColorBrush(Colors.Black)
                    });


                    // dups 
                    for (int ix = 1; ix <= tmpDups.Count - 1; ix++)
                    {
                        string[] curr = tmpDups[ix].ToString().Split('?');

                        fldup.Add(new FileDup
                        {
                            ADuplicate3Name = curr[0],
                            ADuplicate4Length = curr[1],
                            ADuplicate5LastWrt = curr[2],
                            ADuplicate6FullName = curr[3],
                            ADuplicate2Checkd = true,
                            ADuplicate1CLR = new SolidColorBrush(Colors.Red)
                        });

                        // Only the rows after a group's first entry are counted. For example,
                        // groups of 3 and 2 give 5 rows and a Found count of 3.
                        cntr = cntr + 1;
                    }
                }

                lstBxFiles.ItemsSource = fldup;

                ADFL4Found = cntr.ToString();


                // write to completed history arraylist
                if (appdata.keepCompleted)
                {
                    // The record joins folder, filter, current time, files count, found count and
                    // elapsed time with '?'. The counts and the time are read back from the status
                    // panel text.
                    String completedHistoryItem = cmbxFolders.Text + "?" + cmbxFilters.Text + "?" + DateAndTime.Now + "?" + ADFL2Files + "?" + ADFL4Found + "?" + ADFL7TimeElapsed;
                    CompletedHstr.Add(completedHistoryItem);

                    appdata.CompletedHistory = CompletedHstr;
                    app.SerializeToXMLSingle(appdata, app.output);
                }

                ADFL1Status = "Completed...";
                // Stopping the timer freezes the elapsed time at its final value.
                dTimer.Stop();
                btnStop.IsEnabled = false;

                EnableDisableControls(true);

            }
        }

        /// <summary>
        /// Adds the folder picked in the explorer dialog to the history and selects it. A folder
        /// that is already listed is refused with a message instead.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            PKExplorer1 pk1 = new PKExplorer1();
            pk1.Owner = this;
            pk1.ShowDialog();

            if (pk1.DialogResult == true)
            {
                if (!cmbxFolders.Items.Contains(pk1.SelectedFolderPath))
                {
                    HistoryFolders.Add(pk1.SelectedFolderPath);

                    appdata.HistoryFolders = HistoryFolders;
                    app.SerializeToXMLSingle(appdata, app.output);

                    cmbxFolders.Items.Add(pk1.SelectedFolderPath);
                    cmbxFolders.SelectedIndex = cmbxFolders.Items.Count - 1;
                }
                else
                {
                    MessageForm mf = new MessageForm();
                    mf.AMessage1Title = "Error";
                    mf.AMessage2VisibleOK = System.Windows.Visibility.Visible;
                    mf.AMessage3VisibleCancel = System.Windows.Visibility.Collapsed;
                    mf.AMessage4Message = "Folder already exists in the list. You can select this folder from the drop down menu.";
                    mf.Owner = this;
                    mf.ShowDialog();
                }
            }
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            About a = new About();
            a.Owner = this;
            a.ShowDialog();
        }

        /// <summary>
        /// Settings and History receive the same appdata object that the window later saves.
        /// </summary>
        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            Settings s = new Settings();
            s.Owner = this;
            s.appdata = appdata;
            s.ShowDialog();
        }

        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            History h = new History();
            h.Owner = this;
            h.appdata = appdata;
            h.ShowDialog();
        }

        /// <summary>
        /// Sets the flag and restarts the update timer. The check itself runs on the next tick,
        /// about 2 s later.
        /// </summary>
        private void btnCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            updateRequested = true;
            dUpdater.Start();
        }

        private void btnLV_Click(object sender, RoutedEventArgs e)
        {
            LogViewer lv = new LogViewer();
            lv.Owner = this;
            lv.ShowDialog();
        }

        /// <summary>
        /// After confirmation, BWDelete works through fldup and receives DeletedHstr and appdata.
        /// The confirmation text depends on deleteToRecycleBinCheck.
        /// </summary>
        private void btnDeleteChecked_Click(object sender, RoutedEventArgs e)
        {
            if (fldup.Count > 0)
            {
                Boolean send2bin = appdata.deleteToRecycleBinCheck;

                MessageForm mf = new MessageForm();
                mf.AMessage1Title = "Attention";
                mf.AMessage2VisibleOK = System.Windows.Visibility.Visible;
                mf.AMessage3VisibleCancel = System.Windows.Visibility.Visible;
                if (send2bin) mf.AMessage4Message = "You are about to delete all checked files(to Recycle bin). Proceed?";
                else mf.AMessage4Message = "You are about to permantly delete all checked files. The files will not be moved to the recycle bin. Proceed?";
                mf.AMessage5OKToolTip = "Yes";
                mf.AMessage6CancelToolTip = "No";
                mf.Owner = this;
                mf.ShowDialog();

                if (mf.DialogResult == true)
                {
                    ADFL1Status = "Deleting Files";

                    EnableDisableControls(false);
                    btnStop.IsEnabled = true;
                    stop = false;

                    //initialize progressbar
                    pbStatus.Maximum = fldup.Count;
                    // The bar's maximum is the full row count, including unchecked rows. The
                    // worker's cntr drives its value.
                    pbStatus.Value = 0;

                    BWDelete bwd1 = new BWDelete();
                    bwd1.appdata = appdata;
                    bwd1.DeletedHstr = DeletedHstr;
                    bwd1.fldup = fldup;
                    bwd1.Start();

                    do
                    {
                         if (stop == true)
                        {
                            // On stop, the worker is asked to cancel and the window drops its list
                            // at once.
                            bwd1.bw.CancelAsync();

                            pbStatus.Maximum = 100;
                            pbStatus.Value = 0;

                            lstBxFiles.ItemsSource = null;
                            // A new list, so Check All cannot bring back deleted rows. The worker
                            // keeps the old one until it stops.
                            fldup = new List<FileDup>();
                            return;
                        }

                        // do not freeze window
                        DoEvents();

                        pbStatus.Value = bwd1.cntr;
                        ADFL3Calculated = bwd1.cntr.ToString();

                        tmpfiles = bwd1.cntr;

                        // Same percentage formula as the second scan pass, here using the delete
                        // counter.
                        ADFL6Persentance = String.Format("{0:00.0}", (100 * tmpfiles) / pbStatus.Maximum) + "%";

                    } while (bwd1.completed == false);

                    if (bwd1.completed == true)
                    {
                        ADFL3Calculated = bwd1.cntr.ToString();
                        ADFL6Persentance = "100%";
                        pbStatus.Value = fldup.Count;
                    }

                    EnableDisableControls(true);
                    btnStop.IsEnabled = false;

                    // After deletion, the list is emptied and fldup is replaced, so rows for
                    // removed files are no longer shown. A new scan is needed to see results
                    // again.
                    lstBxFiles.ItemsSource = null;
                    fldup = new List<FileDup>();
                    ADFL1Status = "Completed";

                    
                }
            }
            else
            {
                MessageForm mf = new MessageForm();
                mf.AMessage1Title = "Error";
                mf.AMessage2VisibleOK = System.Windows.Visibility.Visible;
                mf.AMessage3VisibleCancel = System.Windows.Visibility.Collapsed;
                mf.AMessage4Message = "You have choosen to delete all checked files. First you have to perform a scan.";
                mf.Owner = this;
                mf.ShowDialog();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Resets every panel field and the progress bar. Used when a scan starts and when a loop
        /// stops early.
        /// </summary>
        private void ClearStats()
        {
            ADFL1Status = "Ready...";
            ADFL2Files = "0";
            ADFL3Calculated = "0";
            ADFL4Found = "0";
            ADFL5FPS = "0";
            ADFL6Persentance = "0%";
            ADFL7TimeElapsed = "00:00:00.000";
            pbStatus.Maximum = 100;
            pbStatus.Value = 0;
            ADFL8Size = "0";
        }

        /// <summary>
        /// Stop is not in this set. Each caller sets btnStop to the opposite state itself.
        /// </summary>
        private void EnableDisableControls(Boolean endi)
        {
            cmbxFilters.IsEnabled = endi;
            cmbxFolders.IsEnabled = endi;
            btnSelect.IsEnabled = endi;
            btnCheckAll.IsEnabled = endi;
            btnUncheckAll.IsEnabled = endi;
            btnCheckDuplicates.IsEnabled = endi;
            btnDeleteChecked.IsEnabled = endi;
            btnStart.IsEnabled = endi;
            btnClearFilters.IsEnabled = endi;
            btnClearFolders.IsEnabled = endi;
            btnClose.IsEnabled = endi;
            btnAbout.IsEnabled = endi;
            btnSettings.IsEnabled = endi;
            btnHistory.IsEnabled = endi;
            btnLV.IsEnabled = endi;
            btnCheckUpdate.IsEnabled = endi;
        }

        /// <summary>
        /// Empties only the display. fldup keeps its rows until ClearArrayLists runs.
        /// </summary>
        private void ClearFiles()
        {
            List<FileDup> bl = new List<FileDup>();
            lstBxFiles.ItemsSource = bl;
        }

        /// <summary>
        /// Empties the window's result lists before a new scan. The next scan replaces the scanned
        /// lists with the worker's lists.
        /// </summary>
        private void ClearArrayLists()
        {
            fldup.Clear();
            ScannedFileNames.Clear();
            ScannedFileLength.Clear();
            ScannedFileLastTime.Clear();
            ScannedFileFullNames.Clear();
            DupsFileNames.Clear();
        }

        /// <summary>
        /// Shows the full folder path, which may be too long for the combo box.
        /// </summary>
        private void cmbxFolders_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            txtblFoldersToolTip.Text = cmbxFolders.Text;
        }

        /// <summary>
        /// Processes pending window messages, which WPF handles through the same queue. This is how
        /// clicks such as Stop reach their handlers while a polling loop is running, and it also
        /// means other handlers can run re-entrantly inside those loops.
        /// </summary>
        public static void DoEvents()
        {
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Moves a text change onto the text block's dispatcher at Background priority. This lets
        /// rateThread update a control it is not allowed to touch directly.
        /// </summary>
        private void TxtBlChange(TextBlock lbl, string txt)
        {
            lbl.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    lbl.Text = txt;
                }));

        }

        /// <summary>
        /// Runs on rateThread. The local time variables hide the fields of the same name, so the
        /// elapsed-time display is not affected. The rate is tmpfiles divided by whole seconds: for
        /// example, 450 files after 3.7 s gives 450 / 3 = 150. During the first second the divisor
        /// is 0, and the catch skips that update.
        /// </summary>
        private void ScannedFilesPerSec()
        {
            TimeSpan ExecutionTime;
            DateTime ExecutionStartTime;
            DateTime ExecutionStopTime;

            ExecutionStartTime = DateTime.Now;

            while (rateThread.IsAlive)
            {
                // When stop is seen, the rate display is set to 0 before the thread ends.
                if (stop == true)
                {
                    TxtBlChange(txtblFperS, "0");
                    return;
                }

                ExecutionStopTime = DateTime.Now;
                ExecutionTime = ExecutionStopTime - ExecutionStartTime;

                try
                {
                    int durationSec = (ExecutionTime.Hours * 60 * 60) + (ExecutionTime.Minutes * 60) + ExecutionTime.Seconds;

                    int fps = tmpfiles / durationSec;
                    TxtBlChange(txtblFperS, fps.ToString());
                }
                catch { }

                // The rate is recomputed about ten times a second.
                Thread.Sleep(100);
            }

            try
            {
                ExecutionStopTime = DateTime.Now;
                ExecutionTime = ExecutionStopTime - ExecutionStartTime;

                int durationSec = (ExecutionTime.Hours * 60 * 60) + (ExecutionTime.Minutes * 60) + ExecutionTime.Seconds;

                int fps = tmpfiles / durationSec;
                TxtBlChange(txtblFperS, fps.ToString());
            }
            catch { }
        }

        /// <summary>
        /// Shows the time since ExecutionStartTime as hours:minutes:seconds.milliseconds. Hours
        /// come from TotalHours, so 1 h 2 min 3.045 s shows "01:02:03.045" and a run past a day
        /// shows 25 rather than 1. InvalidateRequerySuggested then asks WPF to re-evaluate command
        /// states.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            ExecutionStopTime = DateTime.Now;
            ExecutionTime = ExecutionStopTime - ExecutionStartTime;

            try
            {
                String t = String.Format("{0:00}:{1:00}:{2:00}.{3:000}", (int)ExecutionTime.TotalHours,
                                        ExecutionTime.Minutes,
                                        ExecutionTime.Seconds,
                                        ExecutionTime.Milliseconds);

                txtblTimeElapsed.Text = t;
            }
            catch (System.Exception ex)
            {
                log.AppendLog("dispatcherTimer_Tick: " + ex.Message);
            }
            CommandManager.InvalidateRequerySuggested();
        }

        private void dispatcherUpdater_Tick(object sender, EventArgs e)
        {
            // The timer first fires 2 s after load. It checks only if the user asked
            // (updateRequested) or automatic updates are on; otherwise it stops without a check.
            if (!updateRequested & !appdata.autoUpDate)
            {
                dUpdater.Stop();
                return;
            }
            // Stopped before the wait below pumps messages, so no tick starts a second check.
            dUpdater.Stop();

            // Controls stay disabled while BWUpdate runs. The loop pumps messages until the
            // worker's completed flag is set.
            ADFL1Status = "Checking for Updates";
            EnableDisableControls(false);

            BWUpdate u = new BWUpdate();
            u.Start();

            do
            {
                DoEvents();
            }
            while (u.completed == false);

            if (u.completed == true)
            {
                Version thisV = Assembly.GetExecutingAssembly().GetName().Version;
                if (thisV.CompareTo(u.newVersion) < 0)
                {
                    MessageForm mf = new MessageForm();
                    mf.AMessage1Title = "UpDate";
                    mf.AMessage2VisibleOK = System.Windows.Visibility.Visible;
                    mf.AMessage3VisibleCancel = System.Windows.Visibility.Visible;
                    mf.AMessage4Message = "A new version of the program is available. Download?";
                    mf.AMessage5OKToolTip = "Yes";
                    mf.AMessage6CancelToolTip = "No";
                    mf.Owner = this;
                    mf.ShowDialog();

                    if (mf.DialogResult == true)
                    {
                        try
                        {
                            Process.Start(u.url);
                        }
                        catch (Exception ex)
                        {
                            log.AppendLog("Main/dispatcherUpdater_Tick/Process.Start: " + ex.Message);
                        }
                    }
                }
                // code to show messages only when update is requested => on startup is again code
                // cancel to show updates found at startup
                if (updateRequested)
                {
                    // These messages appear only for a manual check. A positive result means the
                    // running build is newer, and zero means it matches the published version.
                    if (thisV.CompareTo(u.newVersion) > 0)
                        new MessageForm()
                        {
                            AMessage1Title = "UpDate",
                            AMessage2VisibleOK = System.Windows.Visibility.Visible,
                            AMessage3VisibleCancel = System.Windows.Visibility.Collapsed,
                            AMessage4Message = "Your version is newer",
                            AMessage5OKToolTip = "OK",
                            Owner = this
                        }.ShowDialog();
                    else if (thisV.CompareTo(u.newVersion) == 0)
                        new MessageForm()
                        {
                            AMessage1Title = "UpDate",
                            AMessage2VisibleOK = System.Windows.Visibility.Visible,
                            AMessage3VisibleCancel = System.Windows.Visibility.Collapsed,
                            AMessage4Message = "You are using the most recent version of the program.",
                            AMessage5OKToolTip = "OK",
                            Owner = this
                        }.ShowDialog();
                }
            }
            dUpdater.Stop();
            // updateRequested is reset so later timer ticks count as automatic checks again.
            updateRequested = false;
            EnableDisableControls(true);
            ADFL1Status = "Completed";
            CommandManager.InvalidateRequerySuggested();
        }
        #endregion
        #region LISTBOX ROLL

        /// <summary>
        /// Searches the visual tree depth first and returns the first element whose exact type
        /// equals type; subclasses do not match. The element itself is tested first. ApplyTemplate
        /// is called before its children are walked, so template parts such as a ListBox's inner
        /// ScrollViewer exist. Returns null when nothing matches.
        /// </summary>
        public System.Windows.Media.Visual GetDescendantByType(System.Windows.Media.Visual element, Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            System.Windows.Media.Visual foundElement = null;
            if (element is System.Windows.FrameworkElement)
            {
                (element as System.Windows.FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(element); i++)
            {
                System.Windows.Media.Visual visual = System.Windows.Media.VisualTreeHelper.GetChild(element, i) as System.Windows.Media.Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }

        private void lbx1_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            // Finds the ScrollViewer inside the list box's template. For scrollViewer1, the
            // element itself is returned if it is a plain ScrollViewer.
            System.Windows.Controls.ScrollViewer sv = GetDescendantByType(lstBxFiles, typeof(System.Windows.Controls.ScrollViewer)) as System.Windows.Controls.ScrollViewer;
            System.Windows.Controls.ScrollViewer sv1 = GetDescendantByType(scrollViewer1, typeof(System.Windows.Controls.ScrollViewer)) as System.Windows.Controls.ScrollViewer;
            // The second viewer follows the list's horizontal offset, so the two scroll sideways
            // together.
            sv1.ScrollToHorizontalOffset(sv.HorizontalOffset);
        }
        #endregion
        #region LISTBOX FILENAME CLICK

        private void lstBxFiles_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click that selects no row does nothing.
            if (lstBxFiles.SelectedItem == null) return;

            FileDup fd = (FileDup)lstBxFiles.SelectedItem;
            string fullName = fd.ADuplicate6FullName;

            // Cutting the file name off the end of the full name leaves its folder path.
            // Process.Start on a folder opens it in Explorer.
            string folder = fullName.Substring(0, fullName.Length - fd.ADuplicate3Name.Length);

            // For example, a full name of C:\a\b.txt and a name of b.txt leave the folder C:\a\. A
            // left click opens the file, a right click opens that folder, and other buttons are
            // ignored. Either failure is only logged.
            if (e.ChangedButton.ToString() == "Left")
            {
                try
                {
                    Process.Start(fullName);
                }
                catch (Exception ex)
                {
                    log.AppendLog("Main/lstBxFiles_MouseUp/Process.Start: " + ex.Message);
                }
            }
            else if (e.ChangedButton.ToString() == "Right")
            {
                // opens the folder that holds the file
                try
                {
                    Process.Start(folder);
                }
                catch (Exception ex)
                {
                    log.AppendLog("Main/lstBxFiles_MouseUp/Folder.Start: " + ex.Message);
                }
            }
        }
        #endregion       
    }
}
