using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Duplicate_File_Lord.Windows
{
    /// <summary>
    /// Folder picker: the machine's drives as a tree whose folders are listed when a node is
    /// expanded.
    /// </summary>
    public partial class PKExplorer1 : Window
    {
        private Duplicate_File_Lord.Classes.Logger log = new Duplicate_File_Lord.Classes.Logger();

        /// <summary>
        /// Full path of the selected folder.
        /// </summary>
        public string SelectedFolderPath = "";

        public PKExplorer1()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (string drive in Directory.GetLogicalDrives())
            {
                tvFolders.Items.Add(NewItem(drive, drive));
            }
        }

        /// <summary>
        /// The item holds the placeholder "..." so it can be expanded before its folders are read.
        /// </summary>
        private TreeViewItem NewItem(string header, string path)
        {
            TreeViewItem item = new TreeViewItem();
            item.Header = header;
            item.Tag = path;
            item.Items.Add("...");
            item.Expanded += new RoutedEventHandler(folder_Expanded);
            return item;
        }

        private void folder_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            if (item.Items.Count != 1 || !(item.Items[0] is string))
            {
                return;
            }
            item.Items.Clear();

            try
            {
                foreach (string dir in Directory.GetDirectories(item.Tag.ToString()))
                {
                    item.Items.Add(NewItem(Path.GetFileName(dir), dir));
                }
            }
            catch (Exception ex)
            {
                log.AppendLog("PKExplorer1: " + ex.Message);
            }
        }

        private void tvFolders_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem item = tvFolders.SelectedItem as TreeViewItem;
            if (item != null)
            {
                SelectedFolderPath = item.Tag.ToString();
            }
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
    }
} // end of namespace
