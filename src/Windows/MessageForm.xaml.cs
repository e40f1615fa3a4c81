/*
 * A small dialog: the caller sets its text, tooltips and button visibility through write-only
 * properties, and its buttons close it with DialogResult true or false.
 */
using System.Windows;

namespace Duplicate_File_Lord.Windows
{
    public partial class MessageForm : Window
    {
        public MessageForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setters write straight to named controls. Those controls exist once the
        /// constructor's InitializeComponent has run, so the setters work any time after
        /// construction.
        /// </summary>
        public string AMessage1Title { set { txtblMessage.Text = value; } }

        public Visibility AMessage2VisibleOK { set { btnOK.Visibility = value; } }

        public Visibility AMessage3VisibleCancel { set { btnCancel.Visibility = value; } }

        public string AMessage4Message { set { txtblMessageBox.Text = value; } }

        public string AMessage5OKToolTip { set { txtblOKToolTip.Text = value; } }

        public string AMessage6CancelToolTip { set { txtblCancelToolTip.Text = value; } }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // WPF throws when DialogResult is set on a window that was not opened with ShowDialog.
            DialogResult = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
} // end of namespace
