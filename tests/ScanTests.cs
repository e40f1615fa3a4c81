using System.Collections;
using System.Linq;
using Duplicate_File_Lord.Classes;
using Duplicate_File_Lord.Data;
using Xunit;

namespace Duplicate_File_Lord.Tests
{
    public class ScanTests
    {
        /// <summary>
        /// Each group becomes its sorted full paths (field 3 of a '?' record), and the groups are
        /// ordered by their first path, so scan order cannot change the result.
        /// </summary>
        static string[][] Groups(ArrayList groups)
        {
            return groups.Cast<ArrayList>()
                .Select(g => g.Cast<string>().Select(r => r.Split('?')[3]).OrderBy(p => p).ToArray())
                .OrderBy(g => g[0]).ToArray();
        }

        // btnStart_Click: BWList lists the tree, BWCheck groups the lists, Methods sizes the copies.
        static BWCheck Scan(BWCheck bw1, string root, bool filenameCheck)
        {
            BWList bwl = new BWList();
            Helpers.Run(() => bwl.Start("*.*", 0, root), () => bwl.completed);
            // All seven files are found, including those three and four folders deep.
            Assert.Equal(7, bwl.ScannedFileNames.Count);
            Assert.Equal(7, bwl.ScannedFileFullNames.Count);

            bw1.ScannedFileFullNames = bwl.ScannedFileFullNames;
            bw1.ScannedFileLastTime = bwl.ScannedFileLastTime;
            bw1.ScannedFileLength = bwl.ScannedFileLength;
            bw1.ScannedFileNames = bwl.ScannedFileNames;
            bw1.appdata = new AppData { filenameCheck = filenameCheck, lengthCheck = true };
            Helpers.Run(bw1.Start, () => bw1.completed);
            return bw1;
        }

        [Fact]
        public void ScanFindsCopiesAcrossThreadedSubfolders()
        {
            string root = Helpers.TempDir();
            string a0 = Helpers.WriteFile(root, "a.txt", "hello");
            Helpers.WriteFile(root, "b.txt", "1234567");
            string a1 = Helpers.WriteFile(root, "s1/a.txt", "hello");
            Helpers.WriteFile(root, "s2/b.txt", "12345678");
            string a2 = Helpers.WriteFile(root, "s3/n1/a.txt", "hello");
            string c = Helpers.WriteFile(root, "s4/c.txt", "xyz");
            string d = Helpers.WriteFile(root, "s5/n2/n3/d.txt", "abc");

            // Same name and length: the three a.txt; the two b.txt differ in length.
            BWCheck byName = Scan(new BWCheck(), root, true);
            // The two b.txt files are 7 and 8 bytes, so they form no group.
            Assert.Equal(new[] { new[] { a0, a1, a2 }.OrderBy(p => p).ToArray() }, Groups(byName.DuplicatesFileNames));
            // There are three 5-byte copies and one counts as the original, so 2 × 5 = 10.
            Assert.Equal(10, byName.duplicatesSize);
            Assert.Equal("10 B", new Methods().FileSize(byName.duplicatesSize));

            // Names ignored: equal lengths group, whatever the names. Started again on the same
            // worker, the caller waits for this run, not the last one.
            BWCheck byLength = Scan(byName, root, false);
            Assert.Equal(new[] { new[] { a0, a1, a2 }.OrderBy(p => p).ToArray(), new[] { c, d }.OrderBy(p => p).ToArray() }.OrderBy(g => g[0]).ToArray(),
                Groups(byLength.DuplicatesFileNames));
            // The earlier 10 plus one extra 3-byte copy from the c.txt and d.txt pair gives 13.
            Assert.Equal(13, byLength.duplicatesSize);
        }

        /// <summary>
        /// The size adds the lengths of every member but the first listed in each group. For
        /// example, "0 1 3|2 5" gives 10 + 20 + 20 = 50, and one group of five gives 10 + 10 + 20 +
        /// 20 = 60.
        /// </summary>
        [Theory]
        [InlineData(true, true, "0 1", 10)]
        [InlineData(true, false, "0 1 2|3 5", 40)]
        [InlineData(false, true, "0 1 3|2 5", 50)]
        [InlineData(false, false, "0 1 2 3 5", 60)]
        public void CompareRulesFollowLengthAndTimeChecks(bool lengthCheck, bool lastWriteTimeCheck, string groups, long duplicatesSize)
        {
            BWCheck check = new BWCheck();
            check.appdata = new AppData { filenameCheck = true, lengthCheck = lengthCheck, lastWriteTimeCheck = lastWriteTimeCheck };
            // Sorted, the T2 entry "2" sits between T1 entries, so the time rule must still group it with "5".
            string[][] files =
            {
                new[] { "f.txt", "10", "T1", "0" },
                new[] { "f.txt", "10", "T1", "1" },
                new[] { "f.txt", "10", "T2", "2" },
                new[] { "f.txt", "20", "T1", "3" },
                new[] { "f.txt", "20", "T2", "5" },
                new[] { "g.txt", "10", "T1", "4" },
            };
            // The four lists stay parallel, with entry i of each describing one file.
            foreach (string[] f in files)
            {
                check.ScannedFileNames.Add(f[0]);
                check.ScannedFileLength.Add(f[1]);
                check.ScannedFileLastTime.Add(f[2]);
                check.ScannedFileFullNames.Add(f[3]);
            }

            check.CalculDups();

            Assert.Equal(groups, string.Join("|", Groups(check.DuplicatesFileNames).Select(g => string.Join(" ", g))));
            Assert.Equal(duplicatesSize, check.duplicatesSize);
        }
    }
}
