using System.ComponentModel;
using System.Windows;

namespace Duplicate_File_Lord.Windows
{
    public partial class Closing : Window
    {
        public Closing()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows or hides the "don't show this again" box; About hides it.
        /// </summary>
        public Visibility A1ViewShowAgain { set { chkbxShowAgain.Visibility = value; } }

        /// <summary>
        /// True when the box was ticked as the dialog closed.
        /// </summary>
        public bool showagain;

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            showagain = chkbxShowAgain.IsChecked == true;
            base.OnClosing(e);
        }
    }
} // end of namespace
