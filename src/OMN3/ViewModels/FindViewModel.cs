/*
 * Drives the place search. The search command starts a background worker, which downloads any
 * gazetteer place files not yet held, lists the held files by search option, and sets up the
 * column layouts. It then searches the current option's files for names starting with the text.
 * Results whose grid coordinates are both non-zero become Rows. The details panel shows the
 * selected row's three values under headers taken from the current option's column configuration.
 * Separate worker handlers reload the stored places table from an embedded CSV and report through
 * Download, Progress and ProgressValue.
 */
using ALVATIA.Grids;
using ALVATIA.Grids.GPs;
using TelreTra.Find;
using OMN3.Commands;
using OMN3.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using TelreTra.Helpers;
using TelreTra.Interfaces;
using System.Windows.Input;
using OMN2.Services;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public class FindViewModel : BaseViewModel, ICloseable
    {
        /// <summary>
        /// Static, so every instance shares one handler; GotoCommand passes the selection cast to
        /// RowPlace, which is null for any other type.
        /// </summary>
        public static GotoDelegate OnGoto;
        /// <summary>
        /// Example: "ab" leaves the search disabled, "abc" enables it.
        /// </summary>
        private const int MIN_SEARCH_STRING = 3;
        private List<Place> Places;
        public static  Action<GP> OnGotoPlace;
        private static bool warningShown;
        private BackgroundWorker tBackgroundWorker;
        private int Total;
        private bool _download;
        private string _progress;
        private int _progressValue;
        private bool showInfoPanel;
        private FindPlaceFilter _currentOption;
        private string _SearchText;
        private bool _Searching;
        private List<object> _Rows;
        private List<Column> _columns;
        private ICommand _addWayPointCommand;
        private object _searchResultSelectedItem;
        private ColumnConfig _ColumnConfig;
        private BackgroundWorker _backgroundWorker;
        private string col1Name;
        private string col2Name;
        private string col3Name;
        private string subTitle;

        public RelayCommand GotoCommand { get; internal set; }
        public RelayCommand SearchCommand { get; internal set; }
        #region Constructors
        public FindViewModel()
        {
            // For postcodes the text length is not checked, so a search can run even with null
            // text.
            SearchCommand = new RelayCommand(
                () => ExecuteSearchCommand(), 
                () => (_SearchText != null && _SearchText.Length >= MIN_SEARCH_STRING) || IsPostCodesSelected);

            // Must follow the creation of SearchCommand, because the CurrentOption setter calls
            // RaiseCanExecuteChanged on it and would throw on null.
            CurrentOption = FindPlaceFilter.Places;

            GotoCommand = new RelayCommand(() => OnGoto?.Invoke(_searchResultSelectedItem as RowPlace));
            AddWayPointCommand = new RelayCommand(() =>
            {
                // Does nothing unless a RowPlace is selected and a map exists; the waypoint task
                // is discarded.
                if (_searchResultSelectedItem is RowPlace place)
                    _ = StaticDataNew.Map?.AddWaypointAsync(new GPGrid_WGS84 { Latitude = place.Lat, Longitude = place.Lon });
            });
        }
        #endregion

        #region Methods
        public void CancelDownload()
        {
            // Reaches only the latest search worker. Its DoWork checks for cancellation once,
            // after loading, so a running download or search is not cut short.
            _backgroundWorker?.CancelAsync();
        }

        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

            // A positive percentage is download progress. Zero or negative, as the -2 that
            // bw_DoWork reports, means UserState carries a message and the bar is reset.
            if (e.ProgressPercentage > 0)
            {
                Download = true;
                Progress = "Downloading Gazetteer";
                ProgressValue = e.ProgressPercentage;
            }
            else
            {
                Download = true;
                Progress = e.UserState as string;
                ProgressValue = 0;
            }
        }

        /// <summary>
        /// Does nothing without an internet connection. The worker waits for the insert, so its
        /// failure reaches RunWorkerCompleted; the update is fire-and-forget.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Connectivity.HasInternetConnection)
            {
                BackgroundWorker bw = sender as BackgroundWorker;

                bw.ReportProgress(-2, "Checking for update");

                var filename = "gaztilleer_zip_v1.zip";
                var file = "OmnG/Catalogs/en/gazetteer/" + filename;

                Task<string> hash = Task.Run(() => this.CalculateFileChecksumAsString(file));

                DatabaseService.CreateEmptyDatabaseIfNotExists(Catalog.Instance.database);
                // The table is created on this connection, while the rows are replaced on a second
                // connection made inside the task below.
                var connection = DatabaseService.CreateConnection();
                // CreateTable leaves an existing table as it is, so its rows are replaced below.
                connection.CreateTable<OldPlace>();

                var csvStream = EmbeddedResources.Instance.GetGazetteerTextStream();

                // The whole CSV is parsed before the delete, so a parse failure leaves the stored
                // rows untouched.
                var locations = new List<OldPlace>(CSVService.GetFindPlaces(csvStream));
              
                Task.Run(() => {

                    var connection2 = DatabaseService.CreateConnection();
                    connection2.DeleteAll<OldPlace>();
                    connection2.InsertAll(locations);
                }).GetAwaiter().GetResult();

                Task.Run(() =>
                {
                    try
                    {
                        // Errors from extraction are caught and dropped here, so they never reach
                        // bw_RunWorkerCompleted.
                        this.UpdateFileMapData(file);
                    }
                    catch (Exception ex)
                    {
                       
                    }
                });
            }
        }

        /// <summary>
        /// Takes the place files out of a downloaded gazetteer's zip into the gazetteer folder.
        /// </summary>
        private static void UnZipGazetteer(string filename)
        {
            // Overwrite is on, so files of the same name are replaced; the zip is deleted
            // afterwards, leaving only its extracted files.
            ZipFile.ExtractToDirectory(filename, GazetteerFolder, true);
            File.Delete(filename);
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancellation shows no toast; every outcome resets the progress properties below.
            if (e.Cancelled)
            {

            }
            else if (e.Error != null)
            {
                new FormsNotify().ShowToast(e.Error.Message);
            }
            else
            {
                new FormsNotify().ShowToast("Successful Gazetteer Load");
            }

            Download = false;
            Progress = "";
            ProgressValue = 0;
        }

        public bool Download { set { _download = value; OnPropertyChanged();  } }
        public string Progress { get => _progress; set { _progress = value; OnPropertyChanged(); } }
        public int ProgressValue { set { _progressValue = value; OnPropertyChanged(); } }

        public bool IsPlacesSelected => _currentOption == FindPlaceFilter.Places;
        public bool IsPostCodesSelected => _currentOption == FindPlaceFilter.Postcodes;
        public bool IsRoadsSelected => _currentOption == FindPlaceFilter.Roads;
        public bool ShowInfoPanel { set { showInfoPanel = value; OnPropertyChanged(); } }
        public bool IsMobile { get { return true; } }
        /// <summary>
        /// Re-evaluates the search command, since for postcodes alone the text length does not
        /// matter.
        /// </summary>
        public FindPlaceFilter CurrentOption { set { _currentOption = value; OnPropertyChanged();
                SearchCommand.RaiseCanExecuteChanged();
            } }
        public String SearchText {
            get => _SearchText;
            set {
                _SearchText = value;
                OnPropertyChanged();
                SearchCommand.RaiseCanExecuteChanged();
            } 
        }

        public bool Searching { set { _Searching = value; OnPropertyChanged(); } }

        public List<object> Rows { get => _Rows; set { _Rows = value; OnPropertyChanged(); } }

        public List<Column> Columns { set { _columns = value;  OnPropertyChanged(); } }
        public ICommand AddWayPointCommand { get => _addWayPointCommand; set { _addWayPointCommand = value; OnPropertyChanged(); } }
        public object SearchResultSelectedItem { get => _searchResultSelectedItem; set { _searchResultSelectedItem = value; OnPropertyChanged();
                // While the details panel is shown, each new selection re-reads the headers;
                // Refresh needs a column configuration, which a search sets.
                if (showInfoPanel) Refresh();
            }
        }
        /// <summary>
        /// Raises the header names and values by string, so the Col*Name and Col*Value bindings
        /// re-read the new configuration.
        /// </summary>
        public ColumnConfig ColumnConfig { set { _ColumnConfig = value; OnPropertyChanged("Col1Name"); OnPropertyChanged("Col1Value");
                OnPropertyChanged("Col2Name"); OnPropertyChanged("Col2Value"); OnPropertyChanged("Col3Name"); OnPropertyChanged("Col3Value");
        } }
        #endregion

        #region commands
        public void ExecuteSearchCommand()
        {
            // Cancels the previous worker without waiting, so the old and new searches can overlap
            // briefly.
            CancelDownload();
            Search(false);
        }
        #endregion    

        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            UpdateMessage("Loading Search");

            // Wait blocks the worker thread until every missing gazetteer is downloaded; an
            // exception ends the worker, whose completion only clears Searching.
            Task<bool> load = Task.Run(() => LoadIfNeeded());
            load.Wait();

            // Must run before findTextAsync, which takes these tuples, and after the load, which
            // may add place files.
            var tuples = currentlyDownloadedStatus(IsMobile);

            UpdateMessage("Loaded");
            // The only cancellation check; after it the search runs to the end.
            if (((BackgroundWorker)sender).CancellationPending)
            {
                e.Cancel = true;
                UpdateMessage("Cancelled");
                return;
            }

            UpdateMessage("Completed");

                var customColumnDict = new Dictionary<string, List<CustomColumn>>();

                // Keyed by the current option's name, so Places finds these columns; Roads and
                // Postcodes are looked up by "aRoad" and "aPostcode" instead.
                var placeColumns = new List<CustomColumn>
                {
                    new CustomColumn {Name =  "Col1", HeaderText="BNG Easting",WidthRatio = 0.4666m },
                    new CustomColumn { Name = "Col2", HeaderText="BNG Northing", MinimumWidth = 70, AutoWidth = false, WidthRatio = 0.4666m},
                    new CustomColumn { Name = "Col3", HeaderText="HectoMetres", MinimumWidth = 100, AutoWidth = false,Width = 100f}
            };


                customColumnDict.Add(_currentOption.ToString(), placeColumns);

                customColumnDict.Add("aRoad", new List<CustomColumn>
            {
                new CustomColumn { Name = "Col1", HeaderText="Road", AutoWidth = false, MinimumWidth = 140, Width = 140f },
                new CustomColumn { Name = "Col2", HeaderText="Type", AutoSizeMode = AutoSizeMode.LastColumn,Width = 150f},
                new CustomColumn { Name = "Col3", HeaderText="Locality",Width = 200f}
            });

                customColumnDict.Add("aPostcode", new List<CustomColumn>
            {
                new CustomColumn { Name = "Col1", HeaderText="BNG Easting", AutoWidth = false, MinimumWidth = 102 ,Width = 102f},
                new CustomColumn { Name = "Col2", HeaderText="BNG Northing", AutoWidth = false, MinimumWidth = 115,Width = 115f},
                new CustomColumn { Name = "Col3", HeaderText="Postcode", AutoSizeMode = AutoSizeMode.LastColumn,Width = 120f}
            });


                foreach (var item in customColumnDict)
                {
                    // Each layout gets a new configuration with HasCustomColumns false; only the
                    // one whose key matches the current option is kept as ColumnConfig.
                    SaveCustomColumns(item.Key, item.Value, new ColumnConfig { HasCustomColumns = false });
                }

                // Runs after the configuration is set above, so the detail headers match the
                // option being searched.
                Refresh();


                List<Place> places;

                // Result blocks until the search ends; findTextAsync also sets _columns, which the
                // Columns assignment below publishes, so that assignment must come after.
                places = findTextAsync(_currentOption, _SearchText, customColumnDict, tuples).Result;

                // The let runs only for records passing the where, so i numbers the kept rows:
                // three places with the middle one at zero northing get indexes 0 and 1.
                int i = 0;
                Rows = new List<Object>(
                    from record in places
                    where record.Coord.Northing != 0 && record.Coord.Easting != 0
                    let result = record.ToFindResult(i++)
                    select result) ;

                Columns = _columns;
                // With no rows, this message replaces "Completed".
                if (_Rows.Count == 0)
                    UpdateMessage($"No place matches \"{_SearchText}\"");
        }

        public event EventHandler<EventArgs> RequestClose;

        /// <summary>
        /// Asks the view to close the details of the item selected.
        /// </summary>
        public void Close()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// One client shared by every instance for all gazetteer downloads.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// The folder of the gazetteer's place files, one file or more a search option, each named
        /// after its option, such as "Roads.places" or "Roads_UK.places".
        /// </summary>
        private static string GazetteerFolder => Path.Combine(App.appDir, "Gazetteers");

        /// <summary>
        /// Runs the search in the background; with aShowInfoPanel, the details of the item selected
        /// are shown.
        /// </summary>
        private void Search(bool aShowInfoPanel)
        {
            ShowInfoPanel = aShowInfoPanel;
            Searching = true;
            // A new worker for each search; the field keeps the latest one so CancelDownload
            // reaches it.
            _backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            _backgroundWorker.DoWork += backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += (s, e) => Searching = false;
            _backgroundWorker.RunWorkerAsync();
        }

        private void UpdateMessage(string aMessage)
        {
            Progress = aMessage;
        }

        /// <summary>
        /// The place files held, each with the option it is for.
        /// </summary>
        private List<Tuple<string, FindPlaceFilter>> currentlyDownloadedStatus(bool aIsMobile)
        {
            if (!Directory.Exists(GazetteerFolder))
                return new List<Tuple<string, FindPlaceFilter>>();
            // The option is the file name's part before the first '_': "Roads_UK.places" gives
            // Roads, and a name that does not parse counts as Places.
            return Directory.GetFiles(GazetteerFolder, "*.places")
                .Select(f => Tuple.Create(f, Enum.TryParse(Path.GetFileNameWithoutExtension(f).Split('_')[0], out FindPlaceFilter option) ? option : FindPlaceFilter.Places))
                .ToList();
        }

        /// <summary>
        /// Downloads the map server's gazetteers that are not held yet, each to the place file
        /// named after its match, which begins with the option it is for; a compressed one comes
        /// as a zip holding that file.
        /// </summary>
        private async Task<bool> LoadIfNeeded()
        {
            // Creating an existing directory does nothing, so this is safe to repeat on each
            // search.
            Directory.CreateDirectory(GazetteerFolder);
            foreach (var gazetteer in await App.Resolve<IDatabaseService>().GetGazetteerAsync())
            {
                var file = Path.Combine(GazetteerFolder, gazetteer.Match + ".places");
                // A file already held is kept, so the server's copy is fetched only when the place
                // file is absent.
                if (File.Exists(file))
                    continue;
                var bytes = await _httpClient.GetByteArrayAsync(gazetteer.Url);
                // Only 0 means a raw place file; any other value is written as a zip beside it and
                // extracted. The zip must hold a file of the same .places name for the check above
                // to skip it next time.
                if (gazetteer.Compressed == 0)
                    File.WriteAllBytes(file, bytes);
                else
                {
                    File.WriteAllBytes(Path.ChangeExtension(file, ".zip"), bytes);
                    UnZipGazetteer(Path.ChangeExtension(file, ".zip"));
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the three columns' layouts into the configuration, which becomes the details'
        /// when its key is the current option's.
        /// </summary>
        private void SaveCustomColumns(string aKey, List<CustomColumn> aColumns, ColumnConfig aConfig)
        {
            // The list needs at least three columns; only the first three become Col1 to Col3,
            // while Columns takes every one.
            aConfig.Col1 = aColumns[0];
            aConfig.Col2 = aColumns[1];
            aConfig.Col3 = aColumns[2];
            aConfig.Columns = aColumns.Select(c => new Column { Header = c.HeaderText, DataField = c.Name }).ToList();
            // Assigning through the property raises the header and value changes.
            if (aKey == ColumnsKey(_currentOption))
                ColumnConfig = aConfig;
        }

        /// <summary>
        /// The places whose name starts with the text in the option's place files; the results
        /// grid takes the option's columns: roads' and postcodes' have keys of their own.
        /// </summary>
        private Task<List<Place>> findTextAsync(FindPlaceFilter aOption, string aText, Dictionary<string, List<CustomColumn>> aColumns,
            List<Tuple<string, FindPlaceFilter>> aFiles)
        {
            return Task.Run(() =>
            {
                // The dictionary must hold the key ColumnsKey gives for this option, or the lookup
                // throws; the columns are left in _columns for the caller to publish.
                _columns = aColumns[ColumnsKey(aOption)].Select(c => new Column { Header = c.HeaderText, DataField = c.Name }).ToList();
                var places = new List<Place>();
                // Only files for the option are opened, one at a time and disposed after use;
                // results keep the order of the files.
                foreach (var file in aFiles.Where(f => f.Item2 == aOption))
                    using (var placeFile = new SortedListFile(file.Item1))
                        places.AddRange(placeFile.Search(aText));
                return places;
            });
        }

        /// <summary>
        /// Example: Roads gives "aRoad", Postcodes gives "aPostcode", and Places gives "Places".
        /// </summary>
        private static string ColumnsKey(FindPlaceFilter aOption) => aOption == FindPlaceFilter.Roads ? "aRoad" : aOption == FindPlaceFilter.Postcodes ? "aPostcode" : aOption.ToString();

        /// <summary>
        /// The first or the second column's value of the item selected.
        /// </summary>
        private string formatValue(bool aFirst)
        {
            var row = _searchResultSelectedItem as RowPlace;
            // Null when nothing, or something other than a RowPlace, is selected.
            return aFirst ? row?.Col1 : row?.Col2;
        }

        private string formatValue()
        {
            return (_searchResultSelectedItem as RowPlace)?.Col3;
        }

        private string CalculateFileChecksumAsString(string aPath)
        {
            // The hash is read by streaming the file, and Convert.ToHexString writes it in
            // upper-case hex.
            using (var sha = SHA256.Create())
            using (var file = File.OpenRead(aPath))
                return Convert.ToHexString(sha.ComputeHash(file));
        }

        /// <summary>
        /// Takes the place files out of the gazetteer's zip into the gazetteer folder.
        /// </summary>
        private void UpdateFileMapData(string aPath)
        {
            ZipFile.ExtractToDirectory(aPath, GazetteerFolder, true);
        }
        
        public void Refresh()
        {
            // Needs a column configuration; before any search _ColumnConfig is null and this
            // throws.
            SubTitle = "Details of item selected in the Place List";
            Col1Name = _ColumnConfig.Col1.HeaderText;
            Col2Name = _ColumnConfig.Col2.HeaderText;
            Col3Name = _ColumnConfig.Col3.HeaderText;
        }
        
        public String Col1Name
        {
           get => col1Name;
           set { 
                // The suffix is stored, so "BNG Easting" reads back as "BNG Easting: ".
                col1Name = value + ": ";
                OnPropertyChanged();
            }
        }
        public string Col1Value => formatValue(true);

        public string Col2Name
        {
            get => col2Name;
            set {
                col2Name = value + ": ";
                OnPropertyChanged();
            }
        }
    public string Col2Value => formatValue(false);
    
    public string Col3Name{
        get => col3Name;
        set {
            col3Name = value + ": ";
            OnPropertyChanged();
        }
    }
        public string Col3Value=> formatValue();

         public string SubTitle { get => subTitle; set { subTitle = value; OnPropertyChanged(); } }

    }
}
