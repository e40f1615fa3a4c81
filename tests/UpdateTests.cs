using System;
using Duplicate_File_Lord.Classes;
using Xunit;

namespace Duplicate_File_Lord.Tests
{
    public class UpdateTests
    {
        // A PAD feed as published: Windows line ends.
        static string Feed(string version)
        {
            return string.Join("\r\n",
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>",
                "<XML_DIZ_INFO>",
                "  <Program_Info>",
                "    <Program_Version>" + version + "</Program_Version>",
                "  </Program_Info>",
                "  <Web_Info>",
                "    <Download_URLs>",
                "      <Primary_Download_URL>http://downloads.example/dfl-setup.exe</Primary_Download_URL>",
                "    </Download_URLs>",
                "  </Web_Info>",
                "</XML_DIZ_INFO>");
        }

        static BWUpdate Check(string feed)
        {
            BWUpdate u = new BWUpdate();
            // The feed is read from a local file path, so the check needs no network.
            u.padUrl = Helpers.WriteFile(Helpers.TempDir(), "pad.xml", feed);
            Helpers.Run(u.Start, () => u.completed);
            return u;
        }

        [Fact]
        public void UpdateReadsVersionAndDownloadFromTheFeed()
        {
            BWUpdate u = Check(Feed("2.5.1.0"));

            // The version and download address come from Program_Version and Primary_Download_URL.
            Assert.Equal(new Version(2, 5, 1, 0), u.newVersion);
            Assert.Equal("http://downloads.example/dfl-setup.exe", u.url);
        }

        [Fact]
        public void FeedWithoutAVersionLeavesNewVersionNull()
        {
            // A version that does not parse leaves newVersion null instead of throwing.
            Assert.Null(Check(Feed("soon")).newVersion);
        }
    }
}
