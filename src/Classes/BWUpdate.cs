/*
 * Reads a PAD XML feed on a BackgroundWorker thread and picks out the program version and download
 * address it advertises. Start creates the worker, and bw_DoWork calls Update unless cancellation
 * is already pending. bw_RunWorkerCompleted then sets completed, after which the caller can read
 * newVersion and url. Update resets both first, so null and an empty string mean nothing was found
 * or the read failed.
 */
using System;
using System.Xml;
using System.ComponentModel;

namespace Duplicate_File_Lord.Classes
{
    class BWUpdate
    {
        public bool completed = false;

        public string url = "";

        /// <summary>
        /// Address of the PAD feed that Update reads.
        /// </summary>
        public string padUrl = "http://heanet.dl.sourceforge.net/project/duplicatefilelo/PAD/DuplicateFileLord_PAD.xml";

        private Logger log = new Logger();

        #region Variables, Objects and Strings

        public BackgroundWorker bw;
        public Version newVersion = null;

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

        /// <summary>
        /// Once Program_Version is found, the inner loop reads to the end of the document. Later
        /// nodes are searched only for Primary_Download_URL, and the last value accepted wins.
        /// </summary>
        public void Update()
        {
            newVersion = null;
            url = "";

            XmlTextReader reader = null;
            try
            {
                reader = new XmlTextReader(padUrl);
                // With Ignore, any DOCTYPE is skipped rather than processed, so a feed that
                // declares a DTD still parses.
                reader.DtdProcessing = DtdProcessing.Ignore;
                
                reader.MoveToContent();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    while (reader.Read())
                    {
                        if (reader.Name == "Program_Version")
                        {
                            // Moves from the start tag to its text node. A value that Version
                            // cannot parse throws, and after the catch url stays empty.
                            reader.Read();

                            newVersion = new Version(reader.Value);

                            while (reader.Read())
                            {
                                if (reader.Name == "Primary_Download_URL")
                                {
                                    reader.Read();
                                    // The closing tag has the same Name, and the node read after
                                    // it is usually line-break whitespace. Skipping values that
                                    // contain a carriage return keeps that whitespace from
                                    // replacing the URL taken from the opening tag.
                                    if (!reader.Value.Contains("\r"))
                                    {
                                        url = reader.Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.AppendLog("BWUpDate/Update: " + ex.Message);
            }
            finally
            {
                // Closes the feed's stream too, whether the read succeeded or threw.
                if (reader != null) reader.Close();
            }
        }

        #region Cancelling Functions

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                completed = false;

                if (bw.CancellationPending)
                {
                    return;
                }

                Update();
            }
            catch (Exception ex)
            {
                log.AppendLog("BWUpDate/bw_DoWork: " + ex.Message);
            }
        }


        public void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            completed = true;
        }


        #endregion
    }
} // end of namespace
