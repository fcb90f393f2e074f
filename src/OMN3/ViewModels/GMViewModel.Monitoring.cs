using System.Collections.Generic;
using Newtonsoft.Json;
using OMN3.Common;
using Xamarin.Essentials;

namespace OMN3.ViewModels
{
    /// <summary>
    /// The GM page's monitoring panel: what is monitored, applied and shown, read from the settings.
    /// </summary>
    public partial class GMViewModel
    {
        public enum EMonitoring
        {
            NONE,
            ETU,
            MAST
        }

        public enum ERightView
        {
            Strings,
            DOOverlay,
            Beaufort,
            WaveHeight
        }

        public readonly EngineData _eng = new EngineData();
        public readonly DeviceData _OSInfo = new DeviceData();

        public EMonitoring EngineMonitoring { get; set; }
        public bool FAutoGun { get; set; }
        public bool GMPanelVisible { get; set; }

        public string AppliedDO { get; set; }
        public string AppliedGG { get; set; }
        public List<LANUD> BottomDOs { get; set; } = new List<LANUD> { new LANUD(Common.Common.RecordNone) };
        public List<LANUD> GearFactors { get; set; } = new List<LANUD>(Common.Common.GearFactors);

        public string LayerFishstuff { get; set; } = "";
        public string LayerFishStuffMessage { get; set; } = "";
        public MapLayer LayerMR { get; } = new MapLayer();
        public MapLayer LayerETU { get; } = new MapLayer();

        public List<ERightView> RightView { get; set; } = new List<ERightView>();
        public bool IsStrings { get; set; }
        public bool IsDOOverlay { get; set; }
        public bool IsBeaufort { get; set; }
        public bool IsWaveHeight { get; set; }
        public bool IsCTDUsed { get; set; }
        public bool IsEngineUsed { get; set; }
        public bool ChkStrings { get; set; }
        public bool ChkDOOverlay { get; set; }
        public bool ChkBeaufort { get; set; }
        public bool ChkWaves { get; set; }
        public bool ChkFixDO { get; set; }
        public bool ChkFixDensity { get; set; }
        public bool ChkFixPressure { get; set; }

        /// <summary>
        /// Reads the panel's values from the settings, where they are kept as JSON.
        /// </summary>
        public void GetSettings()
        {
            var json = Preferences.Get(OMN3.Const.Settings.GMMonitoring, "");
            if (!string.IsNullOrEmpty(json))
                JsonConvert.PopulateObject(json, this);
        }

        /// <summary>
        /// A layer of the map that can be hidden.
        /// </summary>
        public class MapLayer
        {
            public bool Visible { get; set; } = true;
        }

        /// <summary>
        /// The device the data is for.
        /// </summary>
        public class DeviceData
        {
            public string UID => System.Environment.MachineName;
        }

        /// <summary>
        /// Engine data, asked for per device.
        /// </summary>
        public class EngineData
        {
            /// <summary>
            /// The device engine data was last asked for, and whether for monitoring.
            /// </summary>
            public string Device { get; private set; }
            public bool Monitoring { get; private set; }

            /// <summary>
            /// Asks for the device's engine data; true when there is a device to monitor.
            /// </summary>
            public bool GetEngineData(string aUID, bool aMonitoring)
            {
                Device = aUID;
                Monitoring = aMonitoring;
                return aMonitoring && !string.IsNullOrEmpty(aUID);
            }
        }
    }
}
