/*
 * Fills an about window's text blocks from the running application's product name and version when
 * it loads, and opens its two hyperlinks through Process.Start. It also shows a modal Closing
 * window owned by this one. Errors from opening a link are written to the logger instead of
 * propagating.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Controls;

namespace Duplicate_File_Lord.Windows
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About
    {
        Classes.Logger log = new Classes.Logger();

        public About()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtblTitle.Text = "Info";
            // Uses the WinForms Application product version, which is read from the entry
            // assembly's attributes.
            txtblVersion.Text = System.Windows.Forms.Application.ProductVersion;
            txtblAppName.Text = System.Windows.Forms.Application.ProductName;
            hplnk.NavigateUri = new Uri("http://project.example/duplicatefilelo/");
            txtblURLToolTip.Text = "http://project.example/duplicatefilelo/";
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void hplnk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from starting the link's target is caught and logged with an
                // "About: " prefix, so the window stays open.
                System.Diagnostics.Process.Start(hplnk.NavigateUri.ToString());
            }
            catch (Exception ex)
            {
                log.AppendLog("About: " + ex.Message);
            }
        }

        private void hplnkgpl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(hplnkgpl.NavigateUri.ToString());
            }
            catch (Exception ex)
            {
                log.AppendLog("About: " + ex.Message);
            }
        }

        private void btnMore_Click(object sender, RoutedEventArgs e)
        {
            Closing tft = new Closing();
            // Setting Owner before ShowDialog keeps the dialog above this window, and collapsing
            // A1ViewShowAgain hides that element for this use.
            tft.Owner = this;
            tft.A1ViewShowAgain = System.Windows.Visibility.Collapsed;
            tft.ShowDialog();
        }
    }
}
