/*
 * Scans a folder tree on a BackgroundWorker and collects, for each file matching a search pattern,
 * its name, size, last write time and full path into four parallel ArrayLists. Start stores the
 * pattern and root folder, then runs bw_DoWork, which clears the lists and calls
 * GetFoldersFiles2() to list the root's own files. That method then hands the root's subfolders
 * out four at a time to threads running Calc1 to Calc4. Each Calc walks its folder with its own
 * numbered GetFoldersFiles copy into private buffers and merges them into the shared lists under a
 * lock. When DoWork returns, completed becomes true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace Duplicate_File_Lord.Classes
{
    class BWList
    {
        #region Variables

        /// <summary>
        /// Search pattern given to every GetFiles call, so only matching files are recorded, while
        /// subfolders are always listed with "*" and walked whatever their names.
        /// </summary>
        public string fltr = "";
        /// <summary>
        /// Root folder of the scan; bw_DoWork checks that it exists and GetFoldersFiles2() lists
        /// its own files before spreading its subfolders over threads.
        /// </summary>
        public string src = "";
        /// <summary>
        /// False from Start until bw_RunWorkerCompleted sets it; true means DoWork has returned
        /// after waiting out its last batch of threads, so the lists no longer grow.
        /// </summary>
        public bool completed;
        /// <summary>
        /// Replaced on every Start. Each scan method reads its CancellationPending, so Start must
        /// have run before any of them is called.
        /// </summary>
        public BackgroundWorker bw;
        private Classes.Logger log = new Duplicate_File_Lord.Classes.Logger();
        /// <summary>
        /// The four lists are parallel: entry k of each describes the same file, because every file
        /// adds one entry to all four in the same order and every merge appends all four inside one
        /// lock. Size and time are kept as strings, e.g. a 1024-byte file adds "1024".
        /// </summary>
        public ArrayList ScannedFileNames = new ArrayList();
        public ArrayList ScannedFileLength = new ArrayList();
        public ArrayList ScannedFileLastTime = new ArrayList();
        public ArrayList ScannedFileFullNames = new ArrayList();
        /// <summary>
        /// cntr counts files found over the whole scan; bw_DoWork resets it to 0, and the thread
        /// copies raise it with Interlocked because four threads may add at once.
        /// </summary>
        private FileInfo[] rgFiles; private DirectoryInfo[] rgfolders; public int cntr;
        /// <summary>
        /// Root folder for each of the four worker threads, set just before that thread starts and
        /// not changed again until the whole batch has ended.
        /// </summary>
        private string src1 = ""; private string src2 = ""; private string src3 = ""; private string src4 = "";
        /// <summary>
        /// Per-thread buffers and arrays: thread 1 writes only the sets ending in 1 (or 11), and
        /// likewise for 2 to 4, so the recursion needs no lock until Calc merges the results.
        /// </summary>
        private ArrayList ScannedFileNames1 = new ArrayList(); private ArrayList ScannedFileLength1 = new ArrayList(); private ArrayList ScannedFileLastTime1 = new ArrayList(); private ArrayList ScannedFileFullNames1 = new ArrayList(); private FileInfo[] rgFiles11; private DirectoryInfo[] rgfolders11;
        private ArrayList ScannedFileNames2 = new ArrayList(); private ArrayList ScannedFileLength2 = new ArrayList(); private ArrayList ScannedFileLastTime2 = new ArrayList(); private ArrayList ScannedFileFullNames2 = new ArrayList(); private FileInfo[] rgFiles22; private DirectoryInfo[] rgfolders22;
        private ArrayList ScannedFileNames3 = new ArrayList(); private ArrayList ScannedFileLength3 = new ArrayList(); private ArrayList ScannedFileLastTime3 = new ArrayList(); private ArrayList ScannedFileFullNames3 = new ArrayList(); private FileInfo[] rgFiles33; private DirectoryInfo[] rgfolders33;
        private ArrayList ScannedFileNames4 = new ArrayList(); private ArrayList ScannedFileLength4 = new ArrayList(); private ArrayList ScannedFileLastTime4 = new ArrayList(); private ArrayList ScannedFileFullNames4 = new ArrayList(); private FileInfo[] rgFiles44; private DirectoryInfo[] rgfolders44;
        #endregion

        /// <summary>
        /// Each call builds a fresh worker wired to bw_DoWork and bw_RunWorkerCompleted and starts
        /// it at once, so the scan runs off the calling thread.
        /// </summary>
        public void Start(string filter, long tmpsz, string source)
        {
            fltr = filter;
            src = source;
            completed = false;
            bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            bw.RunWorkerAsync();
        }
         
        /// <summary>
        /// Single-threaded recursive walk that adds straight into the shared lists and leaves cntr
        /// alone; a pending cancel ends each level before its folder is listed.
        /// </summary>
        public void GetFoldersFiles(string src)
        {
            try
            {
                if (bw.CancellationPending == true)
                {
                    return;
                }
            DirectoryInfo dir = new DirectoryInfo(src);

                try
                {
                    // A failure here, such as a folder whose files can't be read, is logged and
                    // the walk still goes on to list and enter the subfolders.
                    rgFiles = dir.GetFiles(fltr);
                    foreach (FileInfo fi in rgFiles)
                    {
                        ScannedFileNames.Add(fi.Name);
                        ScannedFileLength.Add(fi.Length.ToString());
                        ScannedFileLastTime.Add(fi.LastWriteTime.ToString());
                        ScannedFileFullNames.Add(fi.FullName);
                    }
                }
                catch (Exception exFiles)
                {
                    log.AppendLog(exFiles.Message);
                }

                try
                {
                    rgfolders = dir.GetDirectories("*");
                }
                catch (Exception exInners)
                {
                    // Else rgfolders would still hold the parent's list, and this folder would be
                    // entered again and again.
                    rgfolders = null;
                    log.AppendLog(exInners.Message);
                }

                // If GetDirectories threw, rgfolders is null. The outer handler catches that.
                foreach (DirectoryInfo d in rgfolders)
                {
                    GetFoldersFiles(d.FullName); //Recursive execution
                }
            }

            catch (Exception ex)
            {
                log.AppendLog(ex.Message);
            }
            
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread. It adds the root's own files directly to the shared
        /// lists without a lock, since no batch thread is running yet, then walks the root's
        /// immediate subfolders in batches of four, one thread each.
        /// </summary>
        private void GetFoldersFiles2()
        {                                                                                                     
            FileInfo[] rgFiles = null;
            DirectoryInfo[] rgfolders = null;
            if (bw.CancellationPending == true)
            {
                return;
            }
            DirectoryInfo dir = new DirectoryInfo(src);

            try
            {
                rgFiles = dir.GetFiles(fltr);
                foreach (FileInfo fi in rgFiles)
                {
                    ScannedFileNames.Add(fi.Name);
                    ScannedFileLength.Add(fi.Length.ToString());
                    ScannedFileLastTime.Add(fi.LastWriteTime.ToString());
                    ScannedFileFullNames.Add(fi.FullName);
                    // A plain increment is enough here because the batch threads have not been
                    // started yet.
                    cntr ++;
                }
            }
            catch (Exception exFiles)
            {
                log.AppendLog("BWList/GetFoldersFiles2: " + exFiles.Message);
            }

            try
            {
                // If this throws, rgfolders stays null and the Length read in the loop below
                // throws; bw_DoWork's handler logs that, leaving only the root's own files in the
                // lists.
                rgfolders = dir.GetDirectories("*");
            }
            catch (Exception exInners)
            {
                log.AppendLog("BWList/GetFoldersFiles2: " + exInners.Message);
            }

            Thread Thread1, Thread2, Thread3, Thread4;

            // i steps by 4. With 6 subfolders, batch i=0 takes indices 0 to 3 and batch i=4 takes
            // 4 and 5; indices 6 and 7 throw IndexOutOfRangeException, which is logged and leaves
            // Thread3 and Thread4 unstarted.
            for (int i = 0; i <= rgfolders.Length - 1; i += 4)
            {
                //  Initialize the threads
                Thread1 = new Thread(new ThreadStart(Calc1));
                Thread2 = new Thread(new ThreadStart(Calc2));
                Thread3 = new Thread(new ThreadStart(Calc3));
                Thread4 = new Thread(new ThreadStart(Calc4));

          
                try
                {

                    // The src field is set before Start so the thread reads its own root;
                    // SetApartmentState must come before Start, or it throws.
                    src1 = rgfolders[i].FullName;
                    Thread1.SetApartmentState(ApartmentState.MTA);
                    Thread1.Start();   

                }
                catch (Exception ex)
                {
                    log.AppendLog("BWList/GetFoldersFiles2: " + ex.Message);
                }

                try
                {
   
                    src2 = rgfolders[i + 1].FullName;
                    Thread2.SetApartmentState(ApartmentState.MTA);
                    Thread2.Start();   

                 }
                catch (Exception ex)
                {
                    log.AppendLog("BWList/GetFoldersFiles2: " + ex.Message);
                }

                try
                {
 
                    src3 = rgfolders[i + 2].FullName;
                    Thread3.SetApartmentState(ApartmentState.MTA);
                    Thread3.Start();   

                 }
                catch (Exception ex)
                {
                    log.AppendLog("BWList/GetFoldersFiles2: " + ex.Message);
                }

                try
                {
 
                    src4 = rgfolders[i + 3].FullName;
                    Thread4.SetApartmentState(ApartmentState.MTA);
                    Thread4.Start();   

                 }
                catch (Exception ex)
                {
                    log.AppendLog("BWList/GetFoldersFiles2: " + ex.Message);
                }

                //  Wait for the threads to finish 

                // Busy-waits until all four threads of this batch have ended before the next batch
                // overwrites src1 to src4 and the per-thread lists. A thread that was never
                // started reports IsAlive as false, so its wait ends at once. A cancel is also
                // waited for, so no thread writes after the worker completes.
                while (Thread1.IsAlive) { }
                while (Thread2.IsAlive) { }
                while (Thread3.IsAlive) { }
                while (Thread4.IsAlive) { }

                // Cancel is checked here only between batches; threads already running see it
                // through their own check at each folder they enter.
                if (bw.CancellationPending == true)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Clears its buffers first because the same fields are reused by every batch, then merges
        /// after the walk. The lock on ScannedFileNames guards all four shared lists, so a merge
        /// from another thread can't interleave and break their alignment.
        /// </summary>
        private void Calc1()
        {
            ScannedFileNames1.Clear();
            ScannedFileLength1.Clear();
            ScannedFileLastTime1.Clear();
            ScannedFileFullNames1.Clear();

            GetFoldersFiles1(src1);

            lock (ScannedFileNames)
            {
                ScannedFileNames.AddRange(ScannedFileNames1);
                ScannedFileLength.AddRange(ScannedFileLength1);
                ScannedFileLastTime.AddRange(ScannedFileLastTime1);
                ScannedFileFullNames.AddRange(ScannedFileFullNames1);
            }
        }

        /// <summary>
        /// Calls the GetFoldersFiles2(string) overload, not the parameterless batch method of the
        /// same name.
        /// </summary>
        private void Calc2()
        {
            ScannedFileNames2.Clear();
            ScannedFileLength2.Clear();
            ScannedFileLastTime2.Clear();
            ScannedFileFullNames2.Clear();

            GetFoldersFiles2(src2);

            lock (ScannedFileNames)
            {
                ScannedFileNames.AddRange(ScannedFileNames2);
                ScannedFileLength.AddRange(ScannedFileLength2);
                ScannedFileLastTime.AddRange(ScannedFileLastTime2);
                ScannedFileFullNames.AddRange(ScannedFileFullNames2);
            }
        }

        private void Calc3()
        {
            ScannedFileNames3.Clear();
            ScannedFileLength3.Clear();
            ScannedFileLastTime3.Clear();
            ScannedFileFullNames3.Clear();

            GetFoldersFiles3(src3);

            lock (ScannedFileNames)
            {
                ScannedFileNames.AddRange(ScannedFileNames3);
                ScannedFileLength.AddRange(ScannedFileLength3);
                ScannedFileLastTime.AddRange(ScannedFileLastTime3);
                ScannedFileFullNames.AddRange(ScannedFileFullNames3);
            }
        }

        private void Calc4()
        {
            ScannedFileNames4.Clear();
            ScannedFileLength4.Clear();
            ScannedFileLastTime4.Clear();
            ScannedFileFullNames4.Clear();

            GetFoldersFiles4(src4);

            lock (ScannedFileNames)
            {
                ScannedFileNames.AddRange(ScannedFileNames4);
                ScannedFileLength.AddRange(ScannedFileLength4);
                ScannedFileLastTime.AddRange(ScannedFileLastTime4);
                ScannedFileFullNames.AddRange(ScannedFileFullNames4);
            }
        }
        
        /// <summary>
        /// Thread-1 copy of the recursive walk, writing only the buffers and arrays ending in 1, so
        /// the four threads never share rgFiles or rgfolders. A cancel is checked at each folder,
        /// so a cancelled walk keeps what it has listed and Calc1 still merges it.
        /// </summary>
        public void GetFoldersFiles1(string src)
        {
            try
            {
                if (bw.CancellationPending == true)
                {
                    return;
                }
                DirectoryInfo dir = new DirectoryInfo(src);

                try
                {
                    rgFiles11 = dir.GetFiles(fltr);
                    foreach (FileInfo fi in rgFiles11)
                    {
                        // cntr is incremented from four threads, so each increment is atomic.
                        Interlocked.Increment(ref cntr);
                        ScannedFileNames1.Add(fi.Name);
                        ScannedFileLength1.Add(fi.Length.ToString());
                        ScannedFileLastTime1.Add(fi.LastWriteTime.ToString());
                        ScannedFileFullNames1.Add(fi.FullName);
                    }
                }
                catch (Exception exFiles)
                {
                    log.AppendLog("BWList/GetFoldersFiles1: " + exFiles.Message);
                }

                try
                {
                    // Listing and recursing share one try: if GetDirectories throws, this folder's
                    // files are kept, the error is logged, and this branch simply ends there.
                    rgfolders11 = dir.GetDirectories("*");

                    foreach (DirectoryInfo d in rgfolders11)
                    {
                        GetFoldersFiles1(d.FullName); //Recursive execution
                    }

                }
                catch (Exception exInners)
                {
                    rgfolders11 = null;
                    log.AppendLog("BWList/GetFoldersFiles1: " + exInners.Message);
                }
            }

            catch (Exception ex)
            {
                log.AppendLog("BWList/GetFoldersFiles1: " + ex.Message);
            }
        }

        /// <summary>
        /// Same walk as GetFoldersFiles1 for thread 2, writing only the buffers and arrays ending
        /// in 2.
        /// </summary>
        public void GetFoldersFiles2(string src)
        {
            try
            {
                if (bw.CancellationPending == true)
                {
                    return;
                }
                DirectoryInfo dir = new DirectoryInfo(src);

                try
                {
                    rgFiles22 = dir.GetFiles(fltr);
                    foreach (FileInfo fi in rgFiles22)
                    {
                        Interlocked.Increment(ref cntr);
                        ScannedFileNames2.Add(fi.Name);
                        ScannedFileLength2.Add(fi.Length.ToString());
                        ScannedFileLastTime2.Add(fi.LastWriteTime.ToString());
                        ScannedFileFullNames2.Add(fi.FullName);
                    }
                }
                catch (Exception exFiles)
                {
                    log.AppendLog("BWList/GetFoldersFiles2: " + exFiles.Message);
                }

                try
                {
                    rgfolders22 = dir.GetDirectories("*");

                    foreach (DirectoryInfo d in rgfolders22)
                    {
                        GetFoldersFiles2(d.FullName); //Recursive execution
                    }

                }
                catch (Exception exInners)
                {
                    rgfolders22 = null;
                    log.AppendLog("BWList/GetFoldersFiles2: " + exInners.Message);
                }
            }

            catch (Exception ex)
            {
                log.AppendLog("BWList/GetFoldersFiles2: " + ex.Message);
            }
        }

        /// <summary>
        /// Same walk as GetFoldersFiles1 for thread 3, writing only the buffers and arrays ending
        /// in 3.
        /// </summary>
        public void GetFoldersFiles3(string src)
        {
            try
            {
                if (bw.CancellationPending == true)
                {
                    return;
                }
                DirectoryInfo dir = new DirectoryInfo(src);

                try
                {
                    rgFiles33 = dir.GetFiles(fltr);
                    foreach (FileInfo fi in rgFiles33)
                    {
                        Interlocked.Increment(ref cntr);
                        ScannedFileNames3.Add(fi.Name);
                        ScannedFileLength3.Add(fi.Length.ToString());
                        ScannedFileLastTime3.Add(fi.LastWriteTime.ToString());
                        ScannedFileFullNames3.Add(fi.FullName);
                    }
                }
                catch (Exception exFiles)
                {
                    log.AppendLog("BWList/GetFoldersFiles3: " + exFiles.Message);
                }

                try
                {
                    rgfolders33 = dir.GetDirectories("*");

                    foreach (DirectoryInfo d in rgfolders33)
                    {
                        GetFoldersFiles3(d.FullName); //Recursive execution
                    }

                }
                catch (Exception exInners)
                {
                    rgfolders33 = null;
                    log.AppendLog("BWList/GetFoldersFiles3: " + exInners.Message);
                }
            }

            catch (Exception ex)
            {
                log.AppendLog("BWList/GetFoldersFiles3: " + ex.Message);
            }
        }

        /// <summary>
        /// Same walk as GetFoldersFiles1 for thread 4, writing only the buffers and arrays ending
        /// in 4.
        /// </summary>
        public void GetFoldersFiles4(string src)
        {
            try
            {
                if (bw.CancellationPending == true)
                {
                    return;
                }
                DirectoryInfo dir = new DirectoryInfo(src);

                try
                {
                    rgFiles44 = dir.GetFiles(fltr);
                    foreach (FileInfo fi in rgFiles44)
                    {
                        Interlocked.Increment(ref cntr);
                        ScannedFileNames4.Add(fi.Name);
                        ScannedFileLength4.Add(fi.Length.ToString());
                        ScannedFileLastTime4.Add(fi.LastWriteTime.ToString());
                        ScannedFileFullNames4.Add(fi.FullName);
                    }
                }
                catch (Exception exFiles)
                {
                    log.AppendLog("BWList/GetFoldersFiles3: " + exFiles.Message);
                }

                try
                {
                    rgfolders44 = dir.GetDirectories("*");

                    foreach (DirectoryInfo d in rgfolders44)
                    {
                        GetFoldersFiles4(d.FullName); //Recursive execution
                    }

                }
                catch (Exception exInners)
                {
                    rgfolders44 = null;
                    log.AppendLog("BWList/GetFoldersFiles3: " + exInners.Message);
                }
            }

            catch (Exception ex)
            {
                log.AppendLog("BWList/GetFoldersFiles3: " + ex.Message);
            }
        }

        /// <summary>
        /// Errors raised during the scan are caught and logged here, so they reach the log rather
        /// than the completed event's arguments.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Clearing first means a second Start rescans from empty instead of appending to
                // the previous results.
                ScannedFileNames.Clear();
                ScannedFileLength.Clear();
                ScannedFileLastTime.Clear();
                ScannedFileFullNames.Clear();

                completed = false;

                cntr = 0;

                // A missing root skips the scan entirely; the lists stay empty and the completed
                // event still sets completed to true.
                if (Directory.Exists(src))
                {
                    if (bw.CancellationPending == true)
                    {
                        return;
                    }
                    GetFoldersFiles2(); 
                }
            }

            catch (Exception ex)
            {
                log.AppendLog("BWList/bw_DoWork: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs when DoWork returns, including after a cancel, once the last batch's threads have
        /// ended.
        /// </summary>
        public void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            completed = true;
        }
         
    }
}
