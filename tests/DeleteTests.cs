using System;
using System.Collections.Generic;
using System.IO;
using Duplicate_File_Lord.Classes;
using Duplicate_File_Lord.Data;
using Xunit;

namespace Duplicate_File_Lord.Tests
{
    public class DeleteTests
    {
        static FileDup Row(string path, bool check)
        {
            return new FileDup
            {
                ADuplicate2Checkd = check,
                ADuplicate3Name = Path.GetFileName(path),
                ADuplicate4Length = "5",
                ADuplicate5LastWrt = "T",
                ADuplicate6FullName = path
            };
        }

        // btnDeleteChecked_Click: the checked rows go, the rest stay, every row is counted.
        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void DeleteChecked(bool recycle, bool keepDeleted)
        {
            string dir = Helpers.TempDir();
            string copy = Helpers.WriteFile(dir, "copy.txt", "hello");
            string kept = Helpers.WriteFile(dir, "kept.txt", "hello");
            string missing = Path.Combine(dir, "missing.txt");

            BWDelete bwd1 = new BWDelete();
            bwd1.appdata = new AppData { deleteToRecycleBinCheck = recycle, keepDeleted = keepDeleted };
            bwd1.fldup = new List<FileDup> { Row(kept, false), Row(copy, true), Row(missing, true) };
            Helpers.Run(bwd1.Start, () => bwd1.completed);

            Assert.False(File.Exists(copy));
            Assert.True(File.Exists(kept));
            // Every row is counted: the unchecked one and the checked file that no longer exists
            // as well.
            Assert.Equal(3, bwd1.cntr);

            // A file that could not be deleted leaves no record.
            if (keepDeleted)
            {
                // A record joins with '?' the name, length, last write text and full path, then
                // the deletion time.
                string[] record = Assert.Single(bwd1.DeletedHstr).ToString().Split('?');
                Assert.Equal(new[] { "copy.txt", "5", "T", copy }, new[] { record[0], record[1], record[2], record[3] });
                Assert.True(DateTime.Now - DateTime.Parse(record[4]) < TimeSpan.FromMinutes(1));
                // The worker's list is the same object as the one stored in the settings, not a
                // copy.
                Assert.Same(bwd1.DeletedHstr, bwd1.appdata.DeletedHistory);
            }
            else
            {
                Assert.Empty(bwd1.DeletedHstr);
                // With nothing kept, the settings history is never assigned.
                Assert.Null(bwd1.appdata.DeletedHistory);
            }
        }
    }
}
