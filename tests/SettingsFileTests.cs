using System.Collections;
using System.Drawing;
using System.IO;
using Duplicate_File_Lord.Data;
using Xunit;

namespace Duplicate_File_Lord.Tests
{
    public class SettingsFileTests
    {
        [Fact]
        public void SettingsAndHistoriesSurviveASaveAndLoad()
        {
            string file = Path.Combine(Helpers.TempDir(), "app.xml");
            ApplicationData app = new ApplicationData();
            // One flag is set true and one false, next to a colour and both history lists, so each
            // kind of value passes through the file.
            AppData saved = new AppData
            {
                LatestFolder = @"C:\Photos",
                keepDeleted = true,
                lengthCheck = false,
                Clr = Color.Red,
                HistoryFolders = new ArrayList { @"C:\Photos", @"D:\Music" },
                DeletedHistory = new ArrayList { "a.txt?5?T?C:\\a.txt?D" }
            };

            Assert.True(app.SerializeToXMLSingle(saved, file));
            AppData loaded = app.DeserializeFromXMLSingle(file);

            Assert.Equal(@"C:\Photos", loaded.LatestFolder);
            Assert.True(loaded.keepDeleted);
            Assert.False(loaded.lengthCheck);
            Assert.Equal(Color.Red, loaded.Clr);
            Assert.Equal(saved.HistoryFolders, loaded.HistoryFolders);
            Assert.Equal(saved.DeletedHistory, loaded.DeletedHistory);
        }

        [Fact]
        public void MissingOrBrokenFileLoadsAsNull()
        {
            string dir = Helpers.TempDir();
            ApplicationData app = new ApplicationData();

            // A missing file and truncated XML both load as null instead of throwing.
            Assert.Null(app.DeserializeFromXMLSingle(Path.Combine(dir, "none.xml")));
            Assert.Null(app.DeserializeFromXMLSingle(Helpers.WriteFile(dir, "app.xml", "<AppData><startUp>")));
        }
    }
}
