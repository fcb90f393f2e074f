/*
 * Holds the map screen's position text, zoom level, selected map and related-map list.
 * ShowPosition turns a latitude and longitude into a British or Irish grid reference or into plain
 * degrees, and it stores the centre as a grid cell. Setting SelectedMap switches the shown map and
 * resets the zoom to the platform default. It then starts SetComputedProperties, which looks up
 * the grid for the stored cell, rewrites the position text and refreshes the related maps and a
 * new StatisticsViewModel. The drop-down command refills RelatedMaps with installed map type names
 * instead.
 */
namespace OMN3.ViewModels
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using OMN3.Services.HostedServices.Mapping;
    using OMN2.Extensions;
    using ALVATIA.Grids.GPs;
    using OMN2Core.GPX.GPX11;
    using Xamarin.Forms;

    public partial class MainViewModel : BaseViewModel
    {
        StatisticsViewModel _statisticsViewModel;
        ICommand _MapsDropDownOpenedCommand;

        string _MousePositionText;
        double _Zoom;

        System.Collections.Generic.List<string> _RelatedMaps;
        string _RelatedMapsSelected;
        string _selectedMap;

        public MainViewModel()
        {
            // Each opening of the drop-down replaces RelatedMaps with the names of the installed
            // map types, in the order MapPlugin returns them and unsorted.
            MapsDropDownOpenedCommand = new Command(() => RelatedMaps = MapPlugin.InstalledMapTypes().Select(m => m.Name).ToList());
        }

        /// <summary>
        /// Shows where the map is: the position as a grid reference of the map type's grid, and the
        /// level of detail.
        /// </summary>
        public void ShowPosition(double aLatitude, double aLongitude, GPDatum aDatum, int aLevel)
        {
            // Stored before the conversion, so the cell is updated even when the conversion below
            // throws.
            GPGrid_WGS84 = new GridCell(aLatitude, aLongitude);
            // The grid library's own WGS84 point is the source that GPConvert.ConvertTo converts
            // into the target grid.
            var position = new ALVATIA.Grids.GPs.GPGrid_WGS84 { Latitude = aLatitude, Longitude = aLongitude };
            // Invariant culture keeps the decimal point a dot on every device; for example, 51.5
            // and -0.12 give "51.50000, -0.12000".
            var degrees = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00000}, {1:0.00000}", aLatitude, aLongitude);
            try
            {
                // The datum picks the target grid: three UK datums go to the OSGB grid, two Irish
                // ones go to the OSI grid, and every other datum keeps plain degrees.
                switch (aDatum)
                {
                    case GPDatum.nOSGB36:
                    case GPDatum.nOSGB36LatLon:
                    case GPDatum.nNatGridUK:
                        IGP british = new GPGrid_OSGB();
                        GPConvert.ConvertTo(ref british, position);
                        var osgb = (GPGrid_OSGB)british;
                        // Keeps only the easting and northing within the 100 km square, five
                        // digits each with leading zeros, after the square's name; for example, x
                        // 530123.7 and y 180456.2 give 30123 and 80456.
                        MousePositionText = $"{osgb.squareNameValue} {(int)osgb.xValue % 100000:00000} {(int)osgb.yValue % 100000:00000}";
                        break;
                    case GPDatum.nOSI65:
                    case GPDatum.nTM75:
                        IGP irish = new GPGrid_OSI();
                        GPConvert.ConvertTo(ref irish, position);
                        var osi = (GPGrid_OSI)irish;
                        MousePositionText = $"{osi.squareNameValue} {(int)osi.xValue % 100000:00000} {(int)osi.yValue % 100000:00000}";
                        break;
                    default:
                        MousePositionText = degrees;
                        break;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // The centre lies in no 100 km square of the map type's grid.
                MousePositionText = degrees;
            }
            // Set after the try block, so the level updates however the text was built.
            Zoom = aLevel;
        }

        /// <summary>
        /// The grid cell of the map's centre; empty until the map has a centre.
        /// </summary>
        public GridCell GPGrid_WGS84 { get; set; } = new GridCell(null, null);

        public ICommand MapsDropDownOpenedCommand
        {
            get
            {
                return _MapsDropDownOpenedCommand;
            }
            set
            {
                _MapsDropDownOpenedCommand = value;
                RaisePropertyChanged(() => MapsDropDownOpenedCommand);
            }
        }

        public string MousePositionText
        {
            get
            {
                return _MousePositionText;
            }
            private set
            {
                _MousePositionText = value;
                RaisePropertyChanged(() => MousePositionText);
            }
        }

        public double Zoom
        {
            get
            {
                return _Zoom;
            }
            set
            {
                _Zoom = value;
                RaisePropertyChanged(() => Zoom);
                // Every set, even to the same value, raises a change and writes the value to the
                // debug output.
                System.Diagnostics.Debug.WriteLine("MainViewModel.Zoom set to: " + value.ToString());
            }
        }

        public System.Collections.Generic.List<string> RelatedMaps
        {
            get
            {
                return _RelatedMaps;
            }
            private set
            {
                _RelatedMaps = value;
                RaisePropertyChanged(() => RelatedMaps);
            }
        }

        /// <summary>
        /// Has no setter; SetComputedProperties writes the field directly, so it holds the first
        /// related map after sorting.
        /// </summary>
        public string RelatedMapsSelected
        {
            get
            {
                return _RelatedMapsSelected;
            }
        }


        /// <summary>
        /// Write-only: setting a map name changes the shown map, resets the zoom and recomputes the
        /// position text and related maps.
        /// </summary>
        public string SelectedMap {

            set
            {
                _selectedMap = value;
                // Looks the name up among the installed map types; the first exact name match
                // wins.
                var mapType = MapPlugin.InstalledMapTypes().FirstOrDefault(m => m.Name == value);
                // Only an Id other than 0 is passed on, and only when StaticDataNew currently
                // holds a map.
                if (mapType.Id != 0)
                    Utils.StaticDataNew.Map?.ChangeMap(mapType.Id);
                // Picks the default zoom by platform from three values given in iOS, Android and
                // macOS order.
                double defaultZoom = Device.OnPlatform(TelreTra.Mobile.DefaultMap_ZoomLevel_iOS, TelreTra.Mobile.DefaultMap_ZoomLevel_Droid, TelreTra.Mobile.DefaultMap_ZoomLevel_macOS);
                Zoom = defaultZoom;
                OnPropertyChanged(nameof(Zoom));
                // Observers of the grid cell are notified only when two-level grid projection is
                // on.
                if (TelreTra.Mobile.UseTwoLevelGridProjection)
                {
                    OnPropertyChanged(nameof(GPGrid_WGS84));
                }
                // Called without await, so the setter returns before the grid lookup and text
                // updates finish; showStats defaults to false, which gives the Grid code text.
                SetComputedProperties();

            }

        }


        async void Map_RunProcessOnMap()
        {
            var wgs84 = await MapService.GetGPGrid_WGS84_CenterLocation(_selectedMap);
            // Longitude comes first in this text, then latitude, each passed through
            // decimalDegrees2degreeMinuteSec and Minutes2F(1).
            this.MousePositionText = "Center is " + wgs84.longitude_L.decimalDegrees2degreeMinuteSec().Minutes2F(1) + ", " + wgs84.latitude_L.decimalDegrees2degreeMinuteSec().Minutes2F(1);

        }

        /// <summary>
        /// Does nothing while the centre cell is empty. It tries grid level 0 and then level 1, and
        /// stops at the first level that returns a grid; for example, null at level 0 and a grid at
        /// level 1 end the loop with level at 2. With no grid at either level, the text and related
        /// maps stay as they were.
        /// </summary>
        async void SetComputedProperties(bool showStats = false)
        {
            // Related maps to the gps grid
            if (this.GPGrid_WGS84.IsEmpty != true)
            {
                MapGrid grid = null;
                int level = 0;
                while (grid == null && level <= 1)
                {
                    grid = await MapService.GetGrid(this.GPGrid_WGS84, level);
                    level++;
                }

                if (grid != null)
                {
                    // show hint statistics
                    double val;
                    try
                    {
                        val = await MapService.GetMapStat(grid);
                    }
                    catch 
                    {
                        // -99 marks a failed statistic lookup, so the text still builds and shows
                        // -99 as the count.
                        val = -99;
                    }
                    if (showStats == false)
                    {
                        this.MousePositionText = "Grid code: " +
                        this.GPGrid_WGS84.CenterLocation.OMNRef;
                    }
                    else
                    {
                        
                        // OMNRef_Cell needs at least eight characters and is cut into four pairs,
                        // so 12345678 shows as 12 / 34 / 56 / 78. The 1 km reference follows, with
                        // its underscores turned into dots.
                        this.MousePositionText = "Observations: " +
                        val.ToString() + " (" +
                        this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(0, 2) + " / " +
                        this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(2, 2) + " / " +
                        this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(4, 2) + " / " +
                        this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(6, 2) + "  " +
                        this.GPGrid_WGS84.CenterLocation.OMNRef_1km.Replace("_", "."); ;

                    }
                    // 0,1 Boz83 WebApi version
                    if (AppInformation.Version == 1 && grid.MapName == "Boz83_GP_02_01")
                    {
                        // find related maps
                        this.RelatedMaps = await MapService.GetRelatedMaps(this.GPGrid_WGS84);
                        // sort by resolution
                        this.RelatedMaps.Sort(new MaplayerComparer());
                        // Index 0 needs GetRelatedMaps to return at least one map; the field is
                        // written directly, so no change is raised for RelatedMapsSelected.
                        _RelatedMapsSelected = this.RelatedMaps[0];
                        _statisticsViewModel = new StatisticsViewModel();
                        double statisticsUpdate_val;
                        try
                        {
                            statisticsUpdate_val = await MapService.GetMapStat(grid);
                        }
                        catch (Exception ex) 
                        {
                            statisticsUpdate_val = -99;
                        }


                        // Not awaited. The cell reference goes in as three parts: the first four
                        // characters together, then the next two, then the last two followed by
                        // two spaces and the 1 km reference. For example, 12345678 passes 1234, 56
                        // and 78.
                        _statisticsViewModel.ExecuteSyncAsync(_RelatedMapsSelected, this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(0, 2) + this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(2, 2), this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(4, 2), this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(6, 2) + "  " +
                            this.GPGrid_WGS84.CenterLocation.OMNRef_1km.Replace("_", "."), statisticsUpdate_val);
                    }
                    else
                    {
                        // find related maps
                        this.RelatedMaps = await MapService.GetRelatedMaps(this.GPGrid_WGS84);
                        // sort by resolution
                        this.RelatedMaps.Sort(new MaplayerComparer());
                        // This branch runs the same steps as the branch above, for every other
                        // version or map name.
                        _RelatedMapsSelected = this.RelatedMaps[0];
                        _statisticsViewModel = new StatisticsViewModel();
                        double statisticsUpdate_val;
                        try
                        {
                            statisticsUpdate_val = await MapService.GetMapStat(grid);
                        }
                        catch (Exception ex)
                        {
                            statisticsUpdate_val = -99;
                        }
                        _statisticsViewModel.ExecuteSyncAsync(_RelatedMapsSelected, this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(0, 2) + this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(2, 2), this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(4, 2), this.GPGrid_WGS84.CenterLocation.OMNRef_Cell.Substring(6, 2) + "  " +
                            this.GPGrid_WGS84.CenterLocation.OMNRef_1km.Replace("_", "."), statisticsUpdate_val);
                    }
        
                    
                }
            }
        }
    }
}
