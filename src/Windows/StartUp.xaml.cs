/*
 * A startup dialog that, on load, appends the text of Data\gpl.txt beside the executable to
 * textBox1; OK and Cancel close it with DialogResult true or false.
 */
using System;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Forms;

namespace Duplicate_File_Lord.Windows
{
    /// <summary>
    /// Interaction logic for StartUp.xaml
    /// </summary>
    public partial class StartUp : Window
    {
        private Duplicate_File_Lord.Classes.Logger log = new Duplicate_File_Lord.Classes.Logger();

        public StartUp()
        {
            InitializeComponent();
        }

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
            try
            {
                // The path is built from the executable's folder, not the working directory; a
                // missing or unreadable file is logged and the box keeps its XAML text.
                textBox1.Text += File.ReadAllText(System.Windows.Forms.Application.StartupPath + "\\Data\\gpl.txt");
            }
            catch (Exception ex)
            {
                log.AppendLog("StartUp: " + ex.Message);
            }
        }
    }
}
