using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using OMN3.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    /// <summary>
    /// The data settings: the folder the maps are kept in, moved with the copy's progress and
    /// cancel; the drives found; streaming; the events address and its test.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataSettings : ContentPage
    {
        private readonly List<string> _paths = new List<string>();

        public DataSettings()
        {
            InitializeComponent();
            BindingContext = App.SharedApp.CopyFilesVM;
            App.SharedApp.CopyFilesVM.PropertyChanged += CopyPropertyChanged;
            StreamEnable.IsToggled = App.SharedApp.SettingsVM.StreamingEnabled;
            ShowPaths();
        }

        /// <summary>
        /// The map folder first, then the drives found.
        /// </summary>
        private void ShowPaths()
        {
            _paths.Insert(0, ViewModels.Settings.ValidateMapRoot);
            PathPicker.ItemsSource = _paths.Distinct().ToList();
            PathPicker.SelectedIndex = 0;
        }

        private void CopyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var copy = App.SharedApp.CopyFilesVM;
            CopyProgress.Progress = copy.Progress / 100.0;
            LabelMsg.Text = copy.ProgressString;
            if (!copy.MovingMapData && _paths[0] != ViewModels.Settings.ValidateMapRoot)
                ShowPaths();
        }

        private async void SettingsTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void PathPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PathPicker.SelectedIndex > 0)
                TxtPath.Text = (string)PathPicker.SelectedItem;
        }

        /// <summary>
        /// Moves the maps to the folder typed or chosen.
        /// </summary>
        private void MoveMapsClicked(object sender, EventArgs e)
        {
            App.SharedApp.ImportPath = TxtPath.Text?.Trim();
        }

        private void TxtPathUnfocused(object sender, FocusEventArgs e)
        {
            TxtPath.Text = TxtPath.Text?.Trim();
        }

        private void StreamingToggled(object sender, ToggledEventArgs e)
        {
            App.SharedApp.SettingsVM.StreamingEnabled = e.Value;
        }

        private async void TestClicked(object sender, EventArgs e)
        {
            try
            {
                using (var client = new HttpClient())
                    TestResp.Text = (await client.GetAsync(EntryDEUrl.Text)).StatusCode.ToString();
            }
            catch (Exception ex)
            {
                TestResp.Text = ex.Message;
            }
        }

        /// <summary>
        /// Lists the drives the maps can be moved to, after the map folder.
        /// </summary>
        private void SearchDrivesClicked(object sender, EventArgs e)
        {
            var drives = DriveInfo.GetDrives()
                .Where(d => d.IsReady && d.DriveType is DriveType.Fixed or DriveType.Removable or DriveType.Network)
                .Select(d => d.RootDirectory.FullName)
                .ToList();
            _paths.Clear();
            _paths.AddRange(drives);
            ShowPaths();
            LabelMsg.Text = $"{drives.Count} drives";
        }
    }
}
