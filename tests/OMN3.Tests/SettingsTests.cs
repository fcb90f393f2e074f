/*
 * Creates a temporary home, sets HOME for the process and initialises Forms. Some tests run the
 * program twice to show that settings last a restart. Others drive CopyFilesViewModel in this
 * process and catch its alerts through AnswerAlerts. Dispose drops the alert subscription and the
 * current Application, so a later test starts without them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using OMN3.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.MacOS;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// The settings as a person changes them, through the program and through the view models the
    /// settings pages use, in a home folder of the test's own.
    /// </summary>
    public class SettingsTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-settings-" + Guid.NewGuid().ToString("N"));
        private string AppData => Path.Combine(_home, "Library", "Application Support", "OMN3");

        public SettingsTests()
        {
            Directory.CreateDirectory(AppData);
            Environment.SetEnvironmentVariable("HOME", _home);
            Forms.Init();
        }

        public void Dispose()
        {
            // Without this, this instance's handler would also catch alerts raised in later tests.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            Application.Current = null;
            Directory.Delete(_home, true);
        }

        /// <summary>
        /// Map data of 20 maps, 5 tile stores each.
        /// </summary>
        private void AddMaps()
        {
            // 20 folders of 5 files of 20000 zero bytes make 100 files, which the move and copy
            // tests count.
            for (int map = 0; map < 20; map++)
                for (int store = 0; store < 5; store++)
                    File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(AppData, "Tiles", map.ToString())).FullName, $"{store}.db3"), new byte[20000]);
        }

        /// <summary>
        /// A folder that does not exist counts as 0 files, so a cancelled copy that never made its
        /// folder still passes.
        /// </summary>
        private static int Files(string aFolder) => Directory.Exists(aFolder) ? Directory.GetFiles(aFolder, "*", SearchOption.AllDirectories).Length : 0;

        [Fact]
        public void SettingsChangedAreThereAfterARestartAndResetBringsThemBack()
        {
            AddMaps();
            var moved = Path.Combine(_home, "maps");

            // The first run changes distance, theme, centre colour and profile, then moves the map
            // data to the maps folder.
            var (first, _) = ProgramRunner.Run(_home, "settings:\npick PickerSettings 0\npick distancePicker 4\npick ThemePicker 0\n" +
                "pick PickerSettings 4\npick centreColor 3\npick PickerSettings 6\npick profilePicker 1\n" +
                $"pick PickerSettings 5\ntype TxtPath {moved}\ntap MoveMapsClicked\nquit:\n");
            // The second run shows each page to read back the saved values, then answers Yes to
            // reset.
            var (output, _) = ProgramRunner.Run(_home, "settings:\npick PickerSettings 0\nshow\npick PickerSettings 4\nshow\n" +
                "pick PickerSettings 6\nshow\npick PickerSettings 5\nshow\npick PickerSettings 7\nshow\ntap ResetClicked\nYes\npick PickerSettings 0\nshow\nquit:\n");

            Assert.DoesNotContain("error", first + output);
            // All 100 tile stores arrive in the new folder.
            Assert.Equal(100, Files(moved));
            Assert.Contains("Picker distancePicker \"Miles\"", output);
            Assert.Contains("Picker ThemePicker \"Light\"", output);
            Assert.Contains("ColorPickerView centreColor\n                Picker \"Red\"", output);
            Assert.Contains("Picker profilePicker \"Walking\"", output);
            Assert.Contains($"Picker PathPicker \"{moved}/\"", output);
            Assert.Contains("[alert] Reset selections?", output);
            // Only the output after the reset alert is searched, so the Kilometers label there
            // comes from the reset. The expected text keeps its trailing space.
            Assert.Contains("Picker distancePicker \"Kilometers \"", output.Substring(output.IndexOf("[alert] Reset")));
        }

        [Fact]
        public void ResetStylesLastsARestart()
        {
            // The first run makes one waypoint style and one line style, then resets styles.
            ProgramRunner.Run(_home, "waypointStyleManager:\ntap btnNewWpStyle\nTrail\nclose\nlineStyleManager:\ntap btnNewLineStyle\nWide\nclose\n" +
                "settings:\npick PickerSettings 7\ntap ResetStylesClicked\nYes\nquit:\n");

            // A second run shows that only Default is left.
            var (output, _) = ProgramRunner.Run(_home, "waypointStyleManager:\nshow\nclose\nlineStyleManager:\nshow\nquit:\n");

            Assert.Contains("[0] Default", output);
            Assert.DoesNotContain("Trail", output);
            Assert.DoesNotContain("Wide", output);
        }

        [Fact]
        public async Task CancelStopsTheMapsCopy()
        {
            AddMaps();
            var copy = new CopyFilesViewModel();

            var again = Path.Combine(_home, "again");
            copy.IsImportPathSelected(again);
            // The cancel comes straight after the copy starts, and the test waits for
            // MovingMapData to clear.
            copy.CancelCopyCommand.Execute(null);
            await Waiting.For(() => !ViewModels.Settings.MovingMapData);

            // Fewer than 100 files arrived, and the map root still ends in Tiles/.
            Assert.True(Files(again) < 100);
            Assert.EndsWith("Tiles/", ViewModels.Settings.ValidateMapRoot);
        }

        [Fact]
        public async Task MovingTheMapsToAFolderThatCannotBeWrittenIsRefused()
        {
            AddMaps();
            var alerts = AnswerAlerts();
            var file = Path.Combine(_home, "file");
            File.WriteAllText(file, "");

            // The target sits beneath a plain file, so the folder cannot be made there.
            new CopyFilesViewModel().IsImportPathSelected(Path.Combine(file, "maps"));
            await Waiting.For(() => alerts.Count > 0);

            Assert.Contains("can't be written", alerts[0]);
            Assert.EndsWith("Tiles/", ViewModels.Settings.ValidateMapRoot);
        }

        [Fact]
        public async Task MapsCopyThatFailsSaysSo()
        {
            AddMaps();
            var alerts = AnswerAlerts();
            var maps = Directory.CreateDirectory(Path.Combine(_home, "maps")).FullName;
            // A file named 0 takes the name of tile folder 0, so the copy fails at it.
            File.WriteAllText(Path.Combine(maps, "0"), "");

            var copy = new CopyFilesViewModel();
            copy.IsImportPathSelected(maps);
            await Waiting.For(() => alerts.Count > 0 && copy.ProgressString == "Copying failed");

            // The alert names the path that failed.
            Assert.Contains(Path.Combine(maps, "0"), alerts[0]);
            Assert.EndsWith("Tiles/", ViewModels.Settings.ValidateMapRoot);
        }

        /// <summary>
        /// An app whose alerts are answered at once; their messages are kept in the list.
        /// </summary>
        private List<string> AnswerAlerts()
        {
            var messages = new List<string>();
            // The alerts need a current Application with a page; CreateViewController makes the
            // page's macOS controller.
            Application.Current = new Application { MainPage = new ContentPage() };
            Application.Current.MainPage.CreateViewController();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                messages.Add(alert.Message);
                // Answering at once lets the code that awaits the alert continue.
                alert.SetResult(true);
            });
            return messages;
        }
    }
}
