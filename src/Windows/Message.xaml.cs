/*
 * A dialog whose title, message, button captions, tooltips and button visibility are all set by
 * the caller through write-only properties before it is shown. OK closes it with DialogResult true
 * and Cancel with false, so ShowDialog returns the user's choice.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Duplicate_File_Lord.Windows
{
    /// <summary>
    /// Interaction logic for Message.xaml
    /// </summary>
    public partial class Message : Window
    {
        /// <summary>
        /// These setters write straight into XAML controls, so they work only after the constructor
        /// has run InitializeComponent; none can be read back.
        /// </summary>
        public string AMessage1Title
        {
            set
            {
                txtblMessage.Text = value;
            }
        }

        public Visibility AMessage2VisibleOK
        {
            set
            {
                btnOK.Visibility = value;
            }
        }

        public Visibility AMessage3VisibleCancel
        {
            set
            {
                btnCancel.Visibility = value;
            }
        }

        public string AMessage4Message
        {
            set
            {
                txtblMessageBox.Text = value;
            }
        }

        public string AMessage5OKToolTip
        {
            set
            {
                txtblOKtooltip.Text = value;
            }
        }

        public string AMessage6CancelToolTip
        {
            set
            {
                txtblCANCELtooltip.Text = value;
            }
        }

        public string AMessage7OKText
        {
            set
            {
                btnOK.Content = value;
            }
        }

        public string AMessage8CancelText
        {
            set
            {
                btnCancel.Content = value;
            }
        }

        private Duplicate_File_Lord.Classes.Logger log = new Duplicate_File_Lord.Classes.Logger();

        public Message()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult makes ShowDialog return true; WPF throws if the window was opened
        /// with Show instead of ShowDialog.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
