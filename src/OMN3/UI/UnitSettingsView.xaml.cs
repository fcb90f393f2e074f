/*
 * Shows the height and distance units from StaticSettings in two pickers and writes each choice
 * back as the matching enum value.
 */
using System;
using System.Runtime.CompilerServices;
using ALVATIA.Grids;
using ALVATIA.Grids.GPs;
using OMN3.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnitSettingsView : ContentView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnitSettingsView()
        {
            InitializeComponent();
            // The pickers list the units in the order of GPHeightUnit and GDDistanceUnit.
            quickHeightPicker.SelectedIndex = (int)StaticSettings.HeightUnit;
            quickDistancePicker.SelectedIndex = (int)StaticSettings.DistanceUnit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void HeightUnitIndexChanged(object sender, EventArgs e)
        {
            // A height choice is stored as soon as the index changes; an index of -1, meaning no
            // selection, is ignored.
            if (quickHeightPicker.SelectedIndex >= 0)
                StaticSettings.HeightUnit = (GPHeightUnit)quickHeightPicker.SelectedIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void distancePicker_Unfocused(object sender, FocusEventArgs e)
        {
            // Unlike height, the distance unit is stored only when its picker loses focus.
            if (quickDistancePicker.SelectedIndex >= 0)
                StaticSettings.DistanceUnit = (GDDistanceUnit)quickDistancePicker.SelectedIndex;
        }
    }
}
