/*
 * Shows the saved operation history and deleted-file history in two tree views and lets the user
 * empty either list. Window_Loaded reads appdata, splits each '?'-joined entry, and builds a
 * parent node with one child per detail. Each clear button empties its list, saves the whole
 * settings object through ApplicationData, and clears the matching tree.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Duplicate_File_Lord.Windows
{
    public partial class History : Window
    {
        /// <summary>
        /// A fresh instance has null history lists, so the trees stay empty unless this object is
        /// replaced before the window loads.
        /// </summary>
        public Data.AppData appdata = new Data.AppData();
        private Data.ApplicationData app = new Data.ApplicationData();

        ArrayList completedHistory = new ArrayList();
        ArrayList deletedHistory = new ArrayList();

        public History()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A null list is swapped for an empty local one so the loops and clear buttons can
            // run. appdata keeps its null until a clear button assigns the local list back.
            completedHistory = appdata.CompletedHistory;
            if (completedHistory == null)
            {
                completedHistory = new ArrayList();
            }

            deletedHistory = appdata.DeletedHistory;
            if (deletedHistory == null)
            {
                deletedHistory = new ArrayList();
            }

            for (int i = 0; i <= completedHistory.Count - 1; i++)
            {
                // Each operation entry must split into at least six parts: heading, filter, date,
                // file count, duplicate count and elapsed time. With fewer parts, the indexing
                // throws inside the Loaded handler.
                string[] x = completedHistory[i].ToString().Split(new char[] { '?' });

                TreeViewItem t1 = new TreeViewItem();
                t1.Header = x[0];
                t1.FontWeight = FontWeights.Normal;
                TreeViewItem t1a = new TreeViewItem();
                t1a.Header = ("Filter: " + x[1]);
                t1a.FontWeight = FontWeights.Normal;
                TreeViewItem t1b = new TreeViewItem();
                t1b.Header = ("Date: " + x[2]);
                t1b.FontWeight = FontWeights.Normal;
                TreeViewItem t1c = new TreeViewItem();
                t1c.Header = ("Files: " + x[3]);
                t1c.FontWeight = FontWeights.Normal;
                TreeViewItem t1d = new TreeViewItem();
                t1d.Header = ("Duplicates: " + x[4]);
                t1d.FontWeight = FontWeights.Normal;
                TreeViewItem t1e = new TreeViewItem();
                t1e.Header = ("Time elapsed: " + x[5]);
                t1e.FontWeight = FontWeights.Normal;

                t1.Items.Add(t1a);
                t1.Items.Add(t1b);
                t1.Items.Add(t1c);
                t1.Items.Add(t1d);
                t1.Items.Add(t1e);
                tvOperations.Items.Add(t1);
            }
            for (int i = 0; i <= deletedHistory.Count - 1; i++)
            {
                // Each deleted-file entry needs at least five parts, or the indexing below throws.
                string[] x = deletedHistory[i].ToString().Split(new char[] { '?' });

                TreeViewItem t1 = new TreeViewItem();
                t1.Header = x[0];
                t1.FontWeight = FontWeights.Normal;
                TreeViewItem t1a = new TreeViewItem();
                t1a.Header = ("Length: " + x[1]);
                t1a.FontWeight = FontWeights.Normal;
                TreeViewItem t1b = new TreeViewItem();
                t1b.Header = ("Last Write Time: " + x[2]);
                t1b.FontWeight = FontWeights.Normal;
                TreeViewItem t1c = new TreeViewItem();
                t1c.Header = ("FullName: " + x[3]);
                t1c.FontWeight = FontWeights.Normal;
                TreeViewItem t1d = new TreeViewItem();
                t1d.Header = ("Deleted: " + x[4]);
                t1d.FontWeight = FontWeights.Normal;

                t1.Items.Add(t1a);
                t1.Items.Add(t1b);
                t1.Items.Add(t1c);
                t1.Items.Add(t1d);
                tvFiles.Items.Add(t1);
            }
        }

        private void btnClearOHistory_Click(object sender, RoutedEventArgs e)
        {
            // completedHistory refers to the same list as appdata.CompletedHistory, so clearing it
            // also empties the settings before they are saved.
            completedHistory.Clear();
            // When the settings held null, this attaches the empty local list, so the save records
            // an empty list.
            appdata.CompletedHistory = completedHistory;
            // Saving writes this window's whole appdata over app.xml, so every other setting in
            // the file becomes whatever this object holds.
            app.SerializeToXMLSingle(appdata, app.output);
            tvOperations.Items.Clear();
        }

        private void btnClearDFHistory_Click(object sender, RoutedEventArgs e)
        {
            deletedHistory.Clear();
            // The same linking applies here: a null DeletedHistory is replaced by the local list
            // before the full settings object is saved.
            appdata.DeletedHistory = deletedHistory;
            app.SerializeToXMLSingle(appdata, app.output);
            tvFiles.Items.Clear();
        }
    }
} // end of namespace
