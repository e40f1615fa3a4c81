using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.VisualBasic.FileIO;

namespace Duplicate_File_Lord.Classes
{
    /// <summary>
    /// Deletes the checked rows of fldup on a BackgroundWorker. cntr counts the rows gone through,
    /// and completed is set only when the worker finishes.
    /// </summary>
    class BWDelete
    {
        public bool completed = false;

        private Logger log = new Logger();

        #region Variables, Objects and Strings

        public BackgroundWorker bw;
        public List<FileDup> fldup = new List<FileDup>();
        /// <summary>
        /// Each deleted file adds "name?length?lastwrite?fullname?deleted" when keepDeleted is set.
        /// </summary>
        public ArrayList DeletedHstr = new ArrayList();
        /// <summary>
        /// Every row gone through, checked or not.
        /// </summary>
        public int cntr;
        public Data.AppData appdata = new Data.AppData();
        private Data.ApplicationData app = new Data.ApplicationData();

        #endregion

        public void Start()
        {
            completed = false;
            bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);

            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            bw.RunWorkerAsync();
        }

        #region Cancelling Functions

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            completed = false;
            cntr = 0;

            for (int i = 0; i <= fldup.Count - 1; i++)
            {
                if (bw.CancellationPending)
                {
                    break;
                }

                FileDup fd = fldup[i];
                if (fd.ADuplicate2Checkd)
                {
                    try
                    {
                        if (appdata.deleteToRecycleBinCheck)
                        {
                            FileSystem.DeleteFile(fd.ADuplicate6FullName, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                        }
                        else
                        {
                            FileSystem.DeleteFile(fd.ADuplicate6FullName);
                        }

                        if (appdata.keepDeleted)
                        {
                            DeletedHstr.Add(fd.ADuplicate3Name + "?" + fd.ADuplicate4Length + "?" + fd.ADuplicate5LastWrt + "?" + fd.ADuplicate6FullName + "?" + DateTime.Now);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.AppendLog("BWDelete/bw_DoWork: " + ex.Message);
                    }
                }
                cntr++;
            }

            // The records of the files deleted so far are saved once, also after a cancel.
            if (appdata.keepDeleted)
            {
                appdata.DeletedHistory = DeletedHstr;
                app.SerializeToXMLSingle(appdata, app.output);
            }
        }

        public void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            completed = true;
        }
        #endregion
    }
} // end of namespace
