/*
 * Edits the application settings held in appdata through a set of checkboxes. Window_Loaded copies
 * appdata into the checkboxes, OK copies them back and writes appdata to the app.output file, and
 * Cancel reloads appdata from that file. The filename checkbox (chkbxCFNC) gates whether the
 * length and last-write checkboxes can be changed. Reset to defaults changes only appdata and the
 * checkboxes, so nothing is written until OK is pressed.
 */
using System.Windows;
using System.Windows.Controls;
using Duplicate_File_Lord.Data;

namespace Duplicate_File_Lord.Windows
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Window
    {
        public AppData appdata = new AppData();
        ApplicationData app = new ApplicationData();

        public Settings()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Every checkbox is read into appdata before serializing, so the saved file mirrors the
        /// dialog exactly, including a reset to defaults.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            appdata.lengthCheck = chkbxCompFileLength.IsChecked.Value;
            appdata.lastWriteTimeCheck = chkbxCompFileLastWr.IsChecked.Value;
            appdata.deleteToRecycleBinCheck = chkbxFilesRecycle.IsChecked.Value;
            appdata.keepCompleted = chkbxCompletedHstr.IsChecked.Value;
            appdata.keepDeleted = chkbxDeletedHstr.IsChecked.Value;
            appdata.filenameCheck = chkbxCFNC.IsChecked.Value;
            appdata.autoUpDate = chkbxAutoUpdate.IsChecked.Value;

            app.SerializeToXMLSingle(appdata, app.output);
            this.Close();
        }

        /// <summary>
        /// Reloading from the saved file replaces appdata, so any code reading appdata after the
        /// window closes sees the last saved values and not unsaved edits such as a reset.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            appdata = app.DeserializeFromXMLSingle(app.output);
            this.Close();
        }

        /// <summary>
        /// The Checked and Unchecked handlers only fire when a value changes, so the dependent
        /// checkboxes are enabled or disabled directly here.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            chkbxAutoUpdate.IsChecked = appdata.autoUpDate;
            chkbxCompFileLength.IsChecked = appdata.lengthCheck; 
            chkbxCompFileLastWr.IsChecked = appdata.lastWriteTimeCheck;
            chkbxFilesRecycle.IsChecked = appdata.deleteToRecycleBinCheck;
            chkbxCompletedHstr.IsChecked = appdata.keepCompleted;
            chkbxDeletedHstr.IsChecked = appdata.keepDeleted;
            chkbxCFNC.IsChecked = appdata.filenameCheck;

            chkbxCompFileLastWr.IsEnabled = chkbxCFNC.IsChecked.Value;
            chkbxCompFileLength.IsEnabled = chkbxCFNC.IsChecked.Value;
        }

        /// <summary>
        /// Checked and Unchecked share this logic so the two dependent boxes always follow
        /// chkbxCFNC.
        /// </summary>
        private void chkbxCFNC_Checked(object sender, RoutedEventArgs e)
        {
            chkbxCompFileLastWr.IsEnabled = chkbxCFNC.IsChecked.Value;
            chkbxCompFileLength.IsEnabled = chkbxCFNC.IsChecked.Value;
        }

        private void chkbxCFNC_Unchecked(object sender, RoutedEventArgs e)
        {
            chkbxCompFileLastWr.IsEnabled = chkbxCFNC.IsChecked.Value;
            chkbxCompFileLength.IsEnabled = chkbxCFNC.IsChecked.Value;
        }

        /// <summary>
        /// Setting chkbxCFNC to true raises Checked only if it was unchecked, so the enable lines
        /// at the end cover the case where it was already checked.
        /// </summary>
        private void btnResettoDefaults_Click(object sender, RoutedEventArgs e)
        {
            appdata.keepDeleted = false;
            appdata.keepCompleted = false;
            appdata.deleteToRecycleBinCheck = true;
            appdata.lastWriteTimeCheck = false;
            appdata.lengthCheck = true;
            appdata.filenameCheck = true;
            appdata.autoUpDate = true;


            chkbxAutoUpdate.IsChecked = appdata.autoUpDate;
            chkbxCompFileLength.IsChecked = appdata.lengthCheck; 
            chkbxCompFileLastWr.IsChecked = appdata.lastWriteTimeCheck;
            chkbxFilesRecycle.IsChecked = appdata.deleteToRecycleBinCheck;
            chkbxCompletedHstr.IsChecked = appdata.keepCompleted;
            chkbxDeletedHstr.IsChecked = appdata.keepDeleted;
            chkbxCFNC.IsChecked = appdata.filenameCheck;

            chkbxCompFileLastWr.IsEnabled = chkbxCFNC.IsChecked.Value;
            chkbxCompFileLength.IsEnabled = chkbxCFNC.IsChecked.Value;
        }
    }
}
