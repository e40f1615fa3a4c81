using System;
using System.IO;
using Duplicate_File_Lord.Classes;
using Xunit;

namespace Duplicate_File_Lord.Tests
{
    public class LogTests
    {
        [Fact]
        public void AppendLogAddsATimedLineUnderTheCurrentDirectory()
        {
            // The log path depends on the current directory, so the test switches it and restores
            // it in finally.
            string before = Environment.CurrentDirectory;
            string dir = Helpers.TempDir();
            try
            {
                // No Data folder: the line is dropped, nothing is thrown.
                Environment.CurrentDirectory = dir;
                new Logger().AppendLog("lost");

                Directory.CreateDirectory(Path.Combine(dir, "Data"));
                new Logger().AppendLog("first");
                new Logger().AppendLog("second");
            }
            finally
            {
                Environment.CurrentDirectory = before;
            }

            // Two lines only: the call made before Data existed left nothing behind.
            string[] lines = File.ReadAllLines(Path.Combine(dir, "Data", "log.txt"));
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" first", lines[0]);
            Assert.EndsWith(" second", lines[1]);
            // The text before " first" must parse as a recent time.
            Assert.True(DateTime.Now - DateTime.Parse(lines[0].Substring(0, lines[0].Length - " first".Length)) < TimeSpan.FromMinutes(1));
        }
    }
}
