using System;
using System.IO;
using System.Windows;

namespace Duplicate_File_Lord.Windows
{
    public partial class LogViewer : Window
    {
        public LogViewer()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows Data\log.txt under the current directory, where Logger writes. A missing log
        /// leaves the box empty.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string path = Environment.CurrentDirectory + @"\Data\log.txt";
            if (File.Exists(path))
            {
                textBox1.Text = File.ReadAllText(path);
            }
        }
    }
} // end of namespace
