/*
 * Runs the whole program with scripted commands in a fresh home folder, checking its main window
 * and menus, and the Limited Mode alert when the data folder is a link to /sys/fs, which the
 * program cannot write.
 */
using System;
using System.IO;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// The program as a person starts it: MainClass on the stand-in macOS host, driven by the
    /// commands on its standard input, with a home folder of the test's own.
    /// </summary>
    public class StartTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-start-" + Guid.NewGuid().ToString("N"));

        public StartTests()
        {
            Directory.CreateDirectory(_home);
        }

        public void Dispose()
        {
            Directory.Delete(_home, true);
        }

        /// <summary>
        /// Every run in this class uses this instance's home.
        /// </summary>
        private (string Output, int ExitCode) Run(string input) => ProgramRunner.Run(_home, input);

        [Fact]
        public void ProgramOpensItsMainWindowWithTheHomePageAndQuits()
        {
            var (output, exitCode) = Run("show\nquit:\n");

            Assert.Contains("window \"OzMapNav\" (main)", output);
            Assert.Contains("GPX Manager (gpxManager:)", output);
            Assert.Contains("Quit (quit:)", output);
            // The toolbar line is matched up to the start of the maps popup, whose entries depend
            // on the map types present.
            Assert.Contains("toolbar: Print (printItem:), RTW (rtwItem:), PE (peItem:), Find (findItem:), Maps [MapPopup", output);
            Assert.Contains("HomePage", output);
            Assert.Contains("MapControl globalMap", output);
            Assert.Contains("StackLayout StkBottomPanel", output);
            Assert.DoesNotContain("Limited Mode", output);
            Assert.DoesNotContain("exception", output, StringComparison.OrdinalIgnoreCase);
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void DataFolderThatCantBeWrittenStartsInLimitedMode()
        {
            Directory.CreateDirectory(Path.Combine(_home, "Library", "Application Support"));
            // The program's data folder becomes a link to /sys/fs, which it cannot write.
            File.CreateSymbolicLink(Path.Combine(_home, "Library", "Application Support", "OMN3"), "/sys/fs");

            // Continue answers the Limited Mode alert, after which the main window opens as usual.
            var (output, exitCode) = Run("Continue\nshow\nquit:\n");

            Assert.Contains("[alert] Limited Mode", output);
            Assert.Contains("< Continue", output);
            Assert.Contains("window \"OzMapNav\" (main)", output);
            Assert.Equal(0, exitCode);
        }
    }
}
