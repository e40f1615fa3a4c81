using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// The log test moves the current directory, which every class logs under.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Duplicate_File_Lord.Tests
{
    static class Helpers
    {
        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dfl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string WriteFile(string dir, string relative, string text)
        {
            string path = Path.Combine(dir, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Starts a worker and polls its completed flag, as MainWindow does. The test's own
        /// synchronization context is dropped first, so the worker's completion does not wait for
        /// the thread that polls.
        /// </summary>
        public static void Run(Action start, Func<bool> completed)
        {
            SynchronizationContext.SetSynchronizationContext(null);
            start();
            Stopwatch sw = Stopwatch.StartNew();
            while (!completed())
            {
                Assert.True(sw.Elapsed < TimeSpan.FromSeconds(30), "worker did not complete");
                Thread.Sleep(10);
            }
        }
    }
}
