/*
 * Finds groups of duplicate files among scanned entries on a BackgroundWorker thread. The caller
 * fills the four Scanned lists in parallel, so index i in each describes the same file, and then
 * calls Start. bw_DoWork clears earlier results and runs CalculDups when appdata.filenameCheck is
 * set, and CalcNoFileNDups otherwise. Both methods encode each file as
 * name?length?lastWrite?fullName, sort the entries, and sweep forward from each one, collecting
 * matching neighbours into an ArrayList. A group goes into DuplicatesFileNames only once it holds
 * at least two files. calculated tracks the sweep position, duplicatesSize sums the lengths of the
 * copies after the first in each group, and completed turns true when the worker finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Duplicate_File_Lord.Classes
{
    class BWCheck
    {
        /// <summary>
        /// Set only by bw_RunWorkerCompleted, after either sweep has returned, including a sweep
        /// that ended in a logged exception.
        /// </summary>
        public bool completed = false;

        private Logger log = new Logger();

        #region Variables, Objects and Strings

        /// <summary>
        /// Holds one ArrayList per group, and each group holds the encoded strings of its files.
        /// Both sweeps store a group only after checking or adding a second file, so no group has
        /// fewer than two entries.
        /// </summary>
        public ArrayList DuplicatesFileNames = new ArrayList();
        /// <summary>
        /// Entry i of each of these lists describes the same file. If one list is shorter, indexing
        /// it throws for that i, and the file is logged and left out.
        /// </summary>
        public ArrayList ScannedFileNames = new ArrayList();
        public ArrayList ScannedFileLength = new ArrayList();
        public ArrayList ScannedFileLastTime = new ArrayList();
        public ArrayList ScannedFileFullNames = new ArrayList();
        /// <summary>
        /// The index that the sweep is currently starting from. It jumps forward when a group takes
        /// in later entries, so it can be read as progress against the sorted count.
        /// </summary>
        public int calculated;
        public BackgroundWorker bw;
        /// <summary>
        /// Only files after the first in a group are added, so three 100-byte files that share a
        /// key add 200.
        /// </summary>
        public long duplicatesSize = 0;
        /// <summary>
        /// A new AppData has every flag false. Unless the caller replaces it, the worker takes the
        /// CalcNoFileNDups path.
        /// </summary>
        public Data.AppData appdata = new Data.AppData();
        private Data.ApplicationData app = new Data.ApplicationData();

        #endregion

        public void Start()
        {
            // Reset here, because the sums below only ever add to it. completed is reset before
            // the worker runs, so a caller polling it does not see the previous run's result.
            duplicatesSize = 0;
            completed = false;

            // A new worker is made on each call, so each worker gets its handlers attached exactly
            // once.
            bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            bw.RunWorkerAsync();
            
        }

        /// <summary>
        /// Groups entries whose names match, with the group narrowed further by appdata.lengthCheck
        /// and lastWriteTimeCheck. Length and time are compared as the text the lists held, not as
        /// numbers or dates.
        /// </summary>
        public void CalculDups()
        {
            try
            {
                // The flags are copied once, so every entry in one sweep is judged by the same
                // mode.
                bool lengthCheck = appdata.lengthCheck;
                bool lastWriteTimeCheck = appdata.lastWriteTimeCheck;

                ArrayList finalFiles = new ArrayList();

                for (int i = 0; i <= ScannedFileNames.Count - 1; i++)
                {
                    try
                    {
                        // The '?' separator lets each entry be split back into name, length, time
                        // and full name below.
                        finalFiles.Add
                        (
                            ScannedFileNames[i].ToString() + "?" +
                            ScannedFileLength[i].ToString() + "?" +
                            ScannedFileLastTime[i].ToString() + "?" +                            
                            ScannedFileFullNames[i].ToString()
                        );
                    }
                    catch (Exception ex)
                    {
                        log.AppendLog("CalculDups: " + ex.Message);
                    }
                }

                // The sweep stops at the first different name, so it relies on this sort placing
                // entries with the same name next to each other.
                finalFiles.Sort();
                for (int i = 0; i <= finalFiles.Count - 1; i++)
                {
                    calculated = i;
                    try
                    {
                        string[] x = finalFiles[i].ToString().Split(new char[] { '?' });

                        // The current entry opens the group. Its size is never added, so it stands
                        // for the copy that is kept.
                        ArrayList duplicatesFiles = new ArrayList();
                        duplicatesFiles.Add(finalFiles[i].ToString());

                        for (int j = i + 1; j <= finalFiles.Count - 1; j++)
                        {
                            string[] y = finalFiles[j].ToString().Split(new char[] { '?' });
                            
                            // For an entry with the same name, the mode below decides whether it
                            // joins. An entry that fails its check is passed over, and the inner
                            // loop keeps looking further along the run of equal names.
                            if (x[0] == y[0]) // equal names
                            {
                                if ((lengthCheck) && (lastWriteTimeCheck == true)) // Pro Check
                                {
                                    if ((x[1] == y[1]) && (x[2] == y[2])) // equal length, equal time writes time
                                    {
                                        duplicatesFiles.Add(finalFiles[j].ToString());
                                        // long.Parse throws on a length that is not a whole
                                        // number. The catch for this i then logs it, and the group
                                        // built so far is dropped.
                                        duplicatesSize += long.Parse(y[1]);
                                        // Moving i to j makes the outer loop resume just after the
                                        // last file taken into the group.
                                        i = j;
                                    }
                                }
                                else if ((!lengthCheck) && (lastWriteTimeCheck == true)) // Need only Files with same write time to check
                                {
                                    if ((x[2] == y[2])) // equal time writes time
                                    {
                                        duplicatesFiles.Add(finalFiles[j].ToString());
                                        duplicatesSize += long.Parse(y[1]);
                                        // Equal times need not be neighbours, so the match is moved
                                        // up behind the group. The files it passed stay unvisited
                                        // and start their own groups.
                                        finalFiles.Insert(++i, finalFiles[j]);
                                        // After Insert the match sits at j+1, so removing it there
                                        // keeps the count unchanged, and the next j reaches the
                                        // entry that followed the match. Example: with [a0, a1,
                                        // a2], i=0 and a2 matching, Insert gives [a0, a2, a1, a2],
                                        // removal gives [a0, a2, a1], and i becomes 1.
                                        finalFiles.RemoveAt(j + 1);
                                    }
                                }
                                else if ((lengthCheck) && (!lastWriteTimeCheck)) // Need only Files with same lenth to check
                                {
                                    if ((x[1] == y[1])) // equal length
                                    {
                                        duplicatesFiles.Add(finalFiles[j].ToString());
                                        duplicatesSize += long.Parse(y[1]);
                                        i = j;
                                    }
                                }
                                else if ((!lengthCheck) && (!lastWriteTimeCheck)) // No Check at all, just filenames
                                {
                                    duplicatesFiles.Add(finalFiles[j].ToString());
                                    duplicatesSize += long.Parse(y[1]);
                                    i = j;
                                }

                                // A run of equal names that reaches the end of the list never hits
                                // the else branch, so the group is stored here. Example: with
                                // sorted [a, a], i=0 and j=1 is the last index, so a group of two
                                // is stored.
                                if ((j == finalFiles.Count - 1) && (duplicatesFiles.Count > 1))
                                {
                                    DuplicatesFileNames.Add(duplicatesFiles);
                                }
                            }
                            else
                            {
                                // A different name ends the run. A lone entry is not a duplicate
                                // and is discarded.
                                if (duplicatesFiles.Count <= 1)
                                {
                                    break;
                                }
                                DuplicatesFileNames.Add(duplicatesFiles);
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.AppendLog("CalculDups: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                log.AppendLog("CalculDups: " + ex.Message);
            }
        }

        /// <summary>
        /// Groups files by equal length text alone and ignores names and write times. It encodes
        /// entries in the same name?length?time?fullName form as CalculDups, so both kinds of
        /// result read alike.
        /// </summary>
        public void CalcNoFileNDups()
        {
            try
            {
                List<FileDup> filesByLength = new List<FileDup>();

                for (int i = 0; i <= ScannedFileLength.Count - 1; i++)
                {
                    try
                    {
                        filesByLength.Add
                        (
                            new FileDup
                            {
                                ADuplicate2Checkd = false,
                                ADuplicate3Name = ScannedFileNames[i].ToString(),
                                ADuplicate4Length = ScannedFileLength[i].ToString(),
                                ADuplicate5LastWrt = ScannedFileLastTime[i].ToString(),
                                ADuplicate6FullName = ScannedFileFullNames[i].ToString()
                            }
                        );
                    }
                    catch (Exception ex)
                    {
                        log.AppendLog("CalcNoFileNDups: " + ex.Message);
                    }
                }

                // The sweep ends a group at the first different length, so it depends on Cmp
                // placing equal ADuplicate4Length values together.
                filesByLength.Sort(new Cmp());
                // This loop has no catch per entry, so a length that long.Parse rejects ends the
                // whole sweep through the outer catch. Only the groups already stored are kept.
                for (int i = 0; i <= filesByLength.Count - 1; i++)
                {
                    calculated = i;
                    FileDup cmpx = filesByLength[i];

                    ArrayList duplicates = new ArrayList();
                    duplicates.Add(cmpx.ADuplicate3Name + "?" + cmpx.ADuplicate4Length + "?" + cmpx.ADuplicate5LastWrt + "?" + cmpx.ADuplicate6FullName);

                    for (int j = i + 1; j <= filesByLength.Count - 1; j++)
                    {
                        FileDup cmpy = filesByLength[j];
                        if (cmpy.ADuplicate4Length == cmpx.ADuplicate4Length)
                        {
                            duplicates.Add(cmpy.ADuplicate3Name + "?" + cmpy.ADuplicate4Length + "?" + cmpy.ADuplicate5LastWrt + "?" + cmpy.ADuplicate6FullName);
                            duplicatesSize += long.Parse(cmpy.ADuplicate4Length);
                            // As in CalculDups, i jumps to the last member so that grouped files
                            // do not open groups of their own.
                            i = j;

                            // A run that matches through the final entry never reaches the else
                            // branch, so it is stored here. Example: with lengths [5, 7, 7], i=1
                            // and j=2 matches as the last entry, so a group of two is stored.
                            if (j == filesByLength.Count - 1)
                            {
                                DuplicatesFileNames.Add(duplicates);
                            }
                        }
                        else
                        {
                            if (duplicates.Count <= 1)
                            {
                                break;
                            }
                            DuplicatesFileNames.Add(duplicates);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.AppendLog("CalcNoFileNDups: " + ex.Message);
            }
        }
        #region Cancelling Functions

        /// <summary>
        /// Runs on the worker thread. Earlier groups are cleared when a new run starts. The Scanned
        /// lists are left as the caller filled them.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                DuplicatesFileNames.Clear();
                completed = false;
                calculated = 0;

                // Cancellation is checked only here, before the sweep, and a cancel request during
                // the sweep does not stop it.
                if (bw.CancellationPending)
                {
                    return;
                }

                if (appdata.filenameCheck)
                {
                    CalculDups();
                }
                else
                {
                    CalcNoFileNDups();
                }
            }
            catch (Exception ex)
            {
                log.AppendLog("BWCheck/bw_DoWork: " + ex.Message);
            }
        }

        /// <summary>
        /// Both sweeps catch their own exceptions, so this runs after every run and marks it
        /// finished.
        /// </summary>
        public void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            completed = true;
        }
        #endregion
    }
} // end of namespace
