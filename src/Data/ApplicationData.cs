/*
 * Loads and saves the user settings held in AppData as XML in app.xml, in a Data folder beside the
 * executable. Start creates the folder if needed. It then either writes a default AppData on first
 * run or reads the existing file. It hands the result back through its ref parameters, together
 * with the window placement. SerializeToXMLSingle and DeserializeFromXMLSingle do the file writing
 * and reading, and after logging a failure they return false or null.
 */
using System;
using System.Windows;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Xml.Serialization;
using Duplicate_File_Lord.Classes;

namespace Duplicate_File_Lord.Data
{
    class ApplicationData
    {
        Logger log = new Logger();

        /// <summary>
        /// StartupPath is the folder of the running executable, so the settings file stays with
        /// that folder.
        /// </summary>
        public string output = System.Windows.Forms.Application.StartupPath + @"\Data\app.xml";

        public bool Start(ref AppData appdata, ref WindowStartupLocation StartUpLocation)
        {
            try
            {
                if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + @"\Data"))
                {
                    Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + @"\Data");
                }

                // On first run the defaults are saved at once, so the next start reads them from
                // the file. The four history lists are never set here and stay null, and History
                // treats a null list as empty.
                if (!File.Exists(output))
                {
                    appdata.LocationX = 0;
                    appdata.LocationY = 0;
                    appdata.Clr = Color.Black;
                    appdata.LatestFolder = "";
                    appdata.LatestFilter = "";
                    appdata.startUp = false;
                    appdata.mFirstRun = false;
                    appdata.keepDeleted = false;
                    appdata.keepCompleted = false;
                    appdata.deleteToRecycleBinCheck = true;
                    appdata.lastWriteTimeCheck = false;
                    appdata.lengthCheck = true;
                    appdata.mClosing = false;
                    appdata.filenameCheck = true;
                    appdata.autoUpDate = true;

                    SerializeToXMLSingle(appdata, output);
                }
                else
                {
                    // A file that fails to parse comes back as null, which replaces the caller's
                    // object. The startUp read below then throws, so Start logs and returns false
                    // with appdata left null.
                    appdata = DeserializeFromXMLSingle(output);
                }

                // When startUp is false the window is centred. Otherwise Manual makes WPF place
                // the window from its Left and Top.
                if (!appdata.startUp)
                {
                    StartUpLocation = WindowStartupLocation.CenterScreen;
                }
                else
                {
                    StartUpLocation = WindowStartupLocation.Manual;
                }
                return true;
            }
            catch (Exception ex)
            {
                log.AppendLog("ApplicationData/Start" + ex.Message);
                return false;
            }
        }

        public bool SerializeToXMLSingle(AppData dta, string outfile)
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(AppData));
                // A StreamWriter opened on a path replaces the whole file, so every property of
                // dta is written on each save, not only the ones that changed.
                TextWriter tWriter = new StreamWriter(outfile);
                xmlSerializer.Serialize(tWriter, dta);

                tWriter.Close();

                return true;
            }
            catch (Exception ex)
            {
                log.AppendLog("ApplicationData/SerializeToXMLSingle" + ex.Message);
                return false;
            }
        }

        public AppData DeserializeFromXMLSingle(string outfile)
        {
            TextReader reader = null;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(AppData));
                reader = new StreamReader(outfile);

                // Returning from inside try still runs the finally, which closes the reader.
                return (AppData)xmlSerializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                log.AppendLog("ApplicationData/DeserializeFromXMLSingle" + ex.Message);
                return null;
            }
            finally
            {
                // Closed here whether or not the file parsed, so a later save can write it.
                if (reader != null) reader.Close();
            }
        }
    }

    /// <summary>
    /// XmlSerializer needs a public type with a parameterless constructor and public get and set
    /// properties. Each property maps to the element named in its attribute.
    /// </summary>
    public class AppData
    {
        [XmlElement("LocationX")]
        public double LocationX { get; set; }

        [XmlElement("LocationY")]
        public double LocationY { get; set; }

        /// <summary>
        /// XmlElement on an ArrayList writes its items as repeated elements of this name, with no
        /// wrapping element.
        /// </summary>
        [XmlElement("HistoryFolders")]
        public ArrayList HistoryFolders { get; set; }

        [XmlElement("HistoryFilters")]
        public ArrayList HistoryFilters { get; set; }

        [XmlElement("CompletedHistory")]
        public ArrayList CompletedHistory { get; set; }

        [XmlElement("DeletedHistory")]
        public ArrayList DeletedHistory { get; set; }

        [XmlIgnore]
        public System.Drawing.Color Clr { get; set; }

        /// <summary>
        /// Color has no settable properties for the serializer, so Clr is stored as its HTML text.
        /// An empty element reads back as Color.Empty.
        /// </summary>
        [XmlElement("Clr")]
        public string ClrHtml
        {
            get { return ColorTranslator.ToHtml(Clr); }
            set { Clr = ColorTranslator.FromHtml(value); }
        }

        [XmlElement("LatestFolder")]
        public string LatestFolder { get; set; }

        [XmlElement("LatestFilter")]
        public string LatestFilter { get; set; }

        [XmlElement("startUp")]
        public bool startUp { get; set; }

        [XmlElement("keepDeleted")]
        public bool keepDeleted { get; set; }

        [XmlElement("keepCompleted")]
        public bool keepCompleted { get; set; }

        [XmlElement("deleteToRecycleBinCheck")]
        public bool deleteToRecycleBinCheck { get; set; }

        [XmlElement("lastWriteTimeCheck")]
        public bool lastWriteTimeCheck { get; set; }

        [XmlElement("lengthCheck")]
        public bool lengthCheck { get; set; }

        [XmlElement("mFirstRun")]
        public bool mFirstRun { get; set; }

        [XmlElement("mClosing")]
        public bool mClosing { get; set; }

        [XmlElement("filenameCheck")]
        public bool filenameCheck { get; set; }

        [XmlElement("autoUpDate")]
        public bool autoUpDate { get; set; }
    }
} // end of namespace
