/*
 * Lets the user pick the height and distance units stored in StaticSettings. The constructor fills
 * two pickers from fixed lists and selects the stored unit by casting its enum value to a list
 * position. On a change, the handlers log the picked item text and cast the index back to the
 * enum. The list order must therefore match the enum order.
 */
using System;
using System.Collections.Generic;
using ALVATIA.Grids;
using ALVATIA.Grids.GPs;
using OMN3.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnitSetting: ContentPage
    {
        public UnitSetting()
        {
            InitializeComponent();
            
            // The list order follows GPHeightUnit: 0 is Feet, 1 is Meters.
            var lHeight = new List<String>
            {
                "Feet",
                "Meters",
            };

            heightPicker.ItemsSource = lHeight;
            // Where the XAML wires SelectedIndexChanged, setting the index here fires it, which
            // stores the same unit back and logs an event.
            heightPicker.SelectedIndex = (int)StaticSettings.HeightUnit;

            // The list order follows GDDistanceUnit, for example 4 means Miles.
            var lDistance = new List<String>
            {
                "Feet",
                "Meters",
                "Nautical miles",
                "Nautical miles Decimal",
                "Miles",
                "Kilometers "
            };

            distancePicker.ItemsSource = lDistance;
            // Setting the index from the stored enum value works only while lDistance keeps the
            // enum's order.
            distancePicker.SelectedIndex = (int)StaticSettings.DistanceUnit;
        }

        /// <summary>
        /// Only indices 0 and 1 are stored; any other index leaves HeightUnit unchanged.
        /// </summary>
        void HeightUnitIndexChanged(object sender, EventArgs e)
        {
            var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Unit Distance Changed"},
                { Analytics.PropertyNames.Value, ((Picker) sender).SelectedItem.ToString()}};
            Analytics.TrackEvent("UI Used", eventProperties);
            // The index is read from heightPicker directly rather than from the sender.
            var index = heightPicker.SelectedIndex;
            // Set Height setting

             if (index == 0)
             {
                 StaticSettings.HeightUnit = (GPHeightUnit)index;
             }
             else if (index == 1)
             {
                 StaticSettings.HeightUnit = (GPHeightUnit)index;
             }

        }



        void distancePicker_Unfocused(object sender, FocusEventArgs e)
        {
            
        }

        void distancePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Unit Distance Changed"},
                { Analytics.PropertyNames.Value, ((Picker) sender).SelectedItem.ToString()}};
            Analytics.TrackEvent("UI Used", eventProperties);

            // The index is stored without a range check, so every position in lDistance maps
            // straight to a GDDistanceUnit value.
            var index = distancePicker.SelectedIndex;
            // The index is stored as the unit of that position, so reordering lDistance changes
            // what saved values mean.
            StaticSettings.DistanceUnit = (GDDistanceUnit)index;

            
        }

        /// <summary>
        /// The same filtering as HeightUnitIndexChanged applies, logged under the label "Unit
        /// Height Changed".
        /// </summary>
        void heightPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Unit Height Changed"},
                { Analytics.PropertyNames.Value, ((Picker) sender).SelectedItem.ToString()}};
            Analytics.TrackEvent("UI Used", eventProperties);
            var index = heightPicker.SelectedIndex;
            // Set Height setting

            if (index == 0)
            {
                StaticSettings.HeightUnit = (GPHeightUnit)index;
            }
            else if (index == 1)
            {
                StaticSettings.HeightUnit = (GPHeightUnit)index;
            }
        }
    }
}
