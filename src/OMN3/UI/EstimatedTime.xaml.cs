/*
 * Lists the walking-time profiles in a picker and shows the chosen one's speed in an entry, where
 * it can be edited; profiles can also be added or removed. Choosing a profile makes it
 * EstimatedTimeViewModel.SelectedEstimatedTimeProfile. Every add, removal or accepted speed edit
 * is followed by SaveAll. The constructor starts ShowProfiles without awaiting it, so the picker
 * fills only once Load has finished, and then preselects EstimatedTime.Selected.
 */
using System;
using System.Globalization;
using OMN3.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    /// <summary>
    /// The walking-time profiles: choose one, add one, remove one, and edit its speed; each change
    /// is kept.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstimatedTime : ContentPage
    {
        public EstimatedTime()
        {
            InitializeComponent();

            profilePicker.ItemDisplayBinding = new Binding(nameof(ViewModels.EstimatedTime.Name));
            // The speed is saved both when the entry is completed and when PickerUnfocused fires.
            latitudecor.Completed += (s, e) => SaveSpeed();
            ShowProfiles();
        }

        private async void ShowProfiles()
        {
            await EstimatedTimeViewModel.Load();
            profilePicker.ItemsSource = EstimatedTimeViewModel.EstimatedTimes;
            profilePicker.SelectedItem = ViewModels.EstimatedTime.Selected;
        }

        private ViewModels.EstimatedTime SelectedProfile => profilePicker.SelectedItem as ViewModels.EstimatedTime;

        private void profilePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No profile is selected when the list is empty, for example after the last one was
            // removed and the index set to -1.
            if (SelectedProfile == null)
                return;

            EstimatedTimeViewModel.SelectedEstimatedTimeProfile = SelectedProfile;
            latitudecor.Text = SelectedProfile.Speed.ToString(CultureInfo.InvariantCulture);
        }

        private async void NewClicked(object sender, EventArgs e)
        {
            var name = await App.RequestInputAsync("New profile", "Name of the profile", "OK", "");
            if (string.IsNullOrWhiteSpace(name))
                return;

            // A new profile gets a fresh GUID id and copies the speed, ascent, descent and unit of
            // the chosen profile. With none chosen, it gets zeros and Metric.
            var profile = new ViewModels.EstimatedTime
            {
                Id = Guid.NewGuid().ToString(),
                Name = name,
                Speed = SelectedProfile?.Speed ?? 0,
                Ascent = SelectedProfile?.Ascent ?? 0,
                Descent = SelectedProfile?.Descent ?? 0,
                Unit = SelectedProfile?.Unit ?? ProfileUnits.Metric
            };
            EstimatedTimeViewModel.EstimatedTimes.Add(profile);
            // Selecting it fires SelectedIndexChanged, which makes it the view model's selected
            // profile and shows its speed.
            profilePicker.SelectedItem = profile;
            await EstimatedTimeViewModel.SaveAll();
        }

        private async void DeleteClicked(object sender, EventArgs e)
        {
            if (SelectedProfile == null)
                return;

            EstimatedTimeViewModel.EstimatedTimes.Remove(SelectedProfile);
            // Moves to the first remaining profile, or to no selection when none is left.
            profilePicker.SelectedIndex = EstimatedTimeViewModel.EstimatedTimes.Count > 0 ? 0 : -1;
            await EstimatedTimeViewModel.SaveAll();
        }

        /// <summary>
        /// The speed entered becomes the chosen profile's speed.
        /// </summary>
        private void PickerUnfocused(object sender, FocusEventArgs e)
        {
            SaveSpeed();
        }

        private async void SaveSpeed()
        {
            // The text is parsed with the invariant culture, so "4.5" is accepted, while "4,5" or
            // an empty entry fails and nothing is saved.
            if (SelectedProfile != null && double.TryParse(latitudecor.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var speed))
            {
                SelectedProfile.Speed = speed;
                SelectedProfile.Dirty = true;
                await EstimatedTimeViewModel.SaveAll();
            }
        }
    }
}
