/*
 * Backs a settings page. Most properties read their current value from StaticSettings or Settings,
 * and their setters go through SetProperty. SetProperty records the value by name, copies it by
 * reflection into a StaticSettings property of the same name and type if one exists, and raises
 * the change. Coordinate-format options are bits in Settings.PositionFormatG, PositionFormatI and
 * PositionFormatF, and they are toggled only when the requested state differs from the current
 * one. Commands open the icon, style and subscription screens asynchronously. The icon pickers
 * remember the previous default name and put it back when the pick is cancelled. Read-only
 * properties are refreshed by raising their names by hand after the state they are built from
 * changes.
 */
#region CLASSES REFERENCED

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ALVATIA.Grids.GPs;
using ALVATIA.Models;
using OMN3.Commands;
using OMN3.Controls;
using OMN3.Services;
using OMN3.ThemeResources;
using OMN3.Util;
using OMN3.Utils;
using omn3Functions.Shared.Suppot.DataObject;
using Xamarin.Forms;
using Color = System.Drawing.Color;
using IoPath = System.IO.Path;

using OMN2Core.GPX.GPX11;
#endregion

namespace OMN3.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// The values of the settings shown, by property name.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// Backing fields for the icon setters below; the DisplayName properties read these, so
        /// each stays null until its setter runs.
        /// </summary>
        private MelvatraIcon _defaultGpsIcon;
        private MelvatraIcon _defaultRtIcon;
        private MelvatraIcon _defaultTkIcon;
        private MelvatraIcon _defaultWpIcon;
        private OMN3.Utils.ComboItem _ingPrecision;
        private OMN3.Utils.ComboItem _lambert93Precision;
        /// <summary>
        /// Default icon names saved at the start of each icon pick, and written back if the pick is
        /// cancelled; the route and track names also feed the checkbox properties.
        /// </summary>
        private string _LastDefaultRouteIconName;
        private string _LastDefaultTrackIconName;
        private string _LastDefaultWpIconName;
        private OMN3.Utils.ComboItem _osgbPrecision;
        private OMN3.Utils.ComboItem _selectedCoordinateCombo;
        private OMN3.Utils.ComboItem _utmPrecision;

        private string[] items;

        private ObservableCollection<OMN3.Utils.ComboItem> _coordinateCombo;
        private RelayCommand _defaultColourSettings;
        private RelayCommand _openWpStyleManager;
        private RelayCommand _openLineStyleManager;
        private RelayCommand _openIconManager;
        private RelayCommand _aboutLink;
        private RelayCommand _subscriptionsLink;
        private RelayCommand _setDefaultWpIcon;
        private RelayCommand _setDefaultRouteIcon;
        private RelayCommand _setDefaultTrackIcon;
        private RelayCommand _estimatedTimeNewProfile;
        private RelayCommand _estimatedTimeSyncProfiles;
        private ObservableCollection<OMN3.Utils.ComboItem> _precision;
        private ObservableCollection<string> _editMode;
        private ObservableCollection<string> _editStyleMode;

        #endregion

        #region Properties

        public string[] Items
        {
            get { return items; }
        }

        public ObservableCollection<ComboItem> CoordinateCombo
        {
            set { _coordinateCombo = value; }
        }

        public RelayCommand DefaultColourSettings
        {
            get { return _defaultColourSettings; }
            internal set { _defaultColourSettings = value; }
        }

        public RelayCommand OpenWpStyleManager
        {
            get { return _openWpStyleManager; }
            internal set { _openWpStyleManager = value; }
        }

        public RelayCommand
            OpenLineStyleManager
        {
            get { return _openLineStyleManager; }
            internal set { _openLineStyleManager = value; }
        }

        public RelayCommand OpenIconManager
        {
            get { return _openIconManager; }
            internal set { _openIconManager = value; }
        }

        public RelayCommand AboutLink
        {
            get { return _aboutLink; }
            internal set { _aboutLink = value; }
        }

        public RelayCommand SubscriptionsLink
        {
            get { return _subscriptionsLink; }
            internal set { _subscriptionsLink = value; }
        }

        public RelayCommand SetDefaultWpIcon
        {
            get { return _setDefaultWpIcon; }
            internal set { _setDefaultWpIcon = value; }
        }

        public RelayCommand
            SetDefaultRouteIcon
        {
            get { return _setDefaultRouteIcon; }
            internal set { _setDefaultRouteIcon = value; }
        }

        public RelayCommand
            SetDefaultTrackIcon
        {
            get { return _setDefaultTrackIcon; }
            internal set { _setDefaultTrackIcon = value; }
        }

        public RelayCommand EstimatedTimeNewProfile
        {
            get { return _estimatedTimeNewProfile; }
            internal set { _estimatedTimeNewProfile = value; }
        }

        public RelayCommand EstimatedTimeSyncProfiles
        {
            get { return _estimatedTimeSyncProfiles; }
            internal set { _estimatedTimeSyncProfiles = value; }
        }

        public string UserDataDirectoryText
        {
            get
            {
                // If it's the builtin data directory, return empty string as we don't
                // need to show the user where it is as we can't override.
                var lDefaultDirectory =
                    IoPath.Combine(Platform.GetUserDataDirectory(), "Omnivore");

                // Plain string equality, so a path differing only by case or a trailing separator
                // counts as a custom directory and the label is shown.
                if (lDefaultDirectory == Platform.UserFilesDirectory())
                {
                    return "";
                }

                return "User data sync directory";
            }
        }

        /// <summary>
        /// Runs the same test as UserDataDirectoryText, so the label and the path always appear or
        /// disappear together.
        /// </summary>
        public string UserDataDirectory
        {
            get
            {
                // If it's the builtin data directory, return empty string as we don't
                // need to show the user where it is as we can't override.
                var lDefaultDirectory = IoPath.Combine(Platform.GetUserDataDirectory(), "Omnivore");

                if (lDefaultDirectory == Platform.UserFilesDirectory())
                {
                    return "";
                }

                return Platform.UserFilesDirectory();
            }
        }

        public string MapDataDirectoryText
        {
            get
            {
                // If it's the builtin directory, return empty string as we don't
                // need to show the user where it is as we can't override.
                var lDefaultDirectory =
                    IoPath.Combine(Platform.GetLocalApplicationData(), "MapData");
                if (lDefaultDirectory == Platform.ExternalMapsMetaDataFilename)
                {
                    return "";
                }

                return "Custom map data location";
            }
        }

        /// <summary>
        /// Repeats the test in MapDataDirectoryText, so label and value hide together; when shown,
        /// the value comes from Platform.ExternalMapsDataFilename.
        /// </summary>
        public string MapDataDirectory
        {
            get
            {
                // If it's the builtin directory, return empty string as we don't
                // need to show the user where it is as we can't override.
                var lDefaultDirectory =
                    IoPath.Combine(Platform.GetLocalApplicationData(), "MapData");
                if (lDefaultDirectory == Platform.ExternalMapsMetaDataFilename)
                {
                    return "";
                }

                return Platform.ExternalMapsDataFilename;
            }
        }

        public string Email => Platform.UserEmail();

        /// <summary>
        /// Exposes a shared collection owned by MySubscriptions rather than a copy, so
        /// SyncSubscriptionsAsync only needs to raise this name after syncing.
        /// </summary>
        public ObservableCollection<SubscriptionObject> Subscriptions => TelreTra.Models.MySubscriptions.Subscriptions;

        /// <summary>
        /// Has no getter: the value is kept in _values and, if StaticSettings has a writable bool
        /// of the same name, it is written there as well. The other setter-only properties below
        /// follow the same path.
        /// </summary>
        public bool IsSyncRunning
        {
            set => SetProperty("IsSyncRunning", value);
        }

        /// <summary>
        /// portrait<br/>
        /// portraitLocked<br/>
        /// landscapeLeft<br/>
        /// LandscapeRight<br/>
        /// </summary>
        public string SupportedOrientation
        {
            get => StaticSettings.SupportedOrientation;
            set => SetProperty("SupportedOrientation", value);
        }

        /// <summary>
        /// Getter and setter meet only through the shared name: SetProperty writes the int back
        /// only if StaticSettings.StandardStatsBarRows is a writable int property.
        /// </summary>
        public int StandardStatsBarRows
        {
            get => StaticSettings.StandardStatsBarRows;
            set => SetProperty("StandardStatsBarRows", value);
        }

        public int ExtendedStatsBarRows
        {
            get => StaticSettings.ExtendedStatsBarRows;
            set => SetProperty("ExtendedStatsBarRows", value);
        }

        public bool GpsUseIcon
        {
            get => StaticSettings.GpsUseIcon;
            set => SetProperty("GpsUseIcon", value);
        }

        /// <summary>
        /// The getter turns the stored SKColor into a Forms colour. The setter passes the name
        /// GpsIconC to SetProperty, which looks for a StaticSettings property called GpsIconC, not
        /// GpsIconCSkColor.
        /// </summary>
        public Xamarin.Forms.Color GpsIconC
        {
            get => ToColor(StaticSettings.GpsIconCSkColor);
            set => SetProperty("GpsIconC", value);
        }

        public Xamarin.Forms.Color GpsIconR
        {
            get => ToColor(StaticSettings.GpsIconRSkColor);
            set => SetProperty("GpsIconR", value);
        }

        public string GpsIcon
        {
            get => StaticSettings.GpsIcon;
            set => SetProperty("GpsIcon", value);
        }

        public int GpsIconSize
        {
            get => StaticSettings.GpsIconSize;
            set => SetProperty("GpsIconSize", value);
        }

        public int GpsSeconds
        {
            get => StaticSettings.GpsSeconds;
            set => SetProperty("GpsSeconds", value);
        }

        public int GpsMetres
        {
            get => StaticSettings.GpsMetres;
            set => SetProperty("GpsMetres", value);
        }

        public string GpsBaseFolder
        {
            set => SetProperty("GpsBaseFolder", value);
        }

        /// <summary>
        /// True when the route default still equals the name saved at the start of the last route
        /// pick. Before any pick the saved name is null, so this is true only if the setting is
        /// also null.
        /// </summary>
        public bool DefaultRoutepointIconCheckBoxValue =>
            StaticSettings.DefaultRtIcon == _LastDefaultRouteIconName;

        public bool DefaultTrackpointIconCheckBoxValue =>
            StaticSettings.DefaultTkIcon == _LastDefaultTrackIconName;

        public bool NationGridGreatBritainVisible =>
            Settings.PositionFormatG.HasFlag(CoordinateFlaggedType.Grid);

        public bool UtmVisible => Settings.PositionFormatG.HasFlag(CoordinateFlaggedType.Utm);

        public bool LatitudeLongitudeVisible =>
            Settings.PositionFormatG.HasFlag(CoordinateFlaggedType.Wgs84);

        public bool NationGridIrelandVisible =>
            Settings.PositionFormatI.HasFlag(CoordinateFlaggedType.Grid);

        public bool Lambert93FranceVisible =>
            Settings.PositionFormatF.HasFlag(CoordinateFlaggedType.Grid);


        public bool StreamingEnabled
        {
            get => StaticSettings.StreamingEnabled;
            set => SetProperty("StreamingEnabled", value);
        }

        public bool StreamingOnWiFiOnly
        {
            set => SetProperty("StreamingOnWiFiOnly", value);
        }

        /// <summary>
        /// NoSpaces is stored inverted, and ToggleI flips the bit. So it is toggled only when the
        /// current state differs: with NoSpaces set and value true, the current state is false, and
        /// the toggle clears the bit. Setting the same value twice changes nothing.
        /// </summary>
        public bool IngUseSpaces
        {
            get => !Settings.PositionFormatI.HasFlag(CoordinateFlaggedType.NoSpaces);
            set
            {
                var lUseSpaces = !Settings.PositionFormatI.HasFlag(CoordinateFlaggedType.NoSpaces);

                if (lUseSpaces != value)
                {
                    Settings.ToggleI(CoordinateFlaggedType.NoSpaces);
                }
            }
        }
        
        /// <summary>
        /// Same inverted-toggle rule as IngUseSpaces, applied to the G format through ToggleG.
        /// </summary>
        public bool OsgbUseSpaces
        {
            get => !Settings.PositionFormatG.HasFlag(CoordinateFlaggedType.NoSpaces);
            set
            {
                var lUseSpaces = !Settings.PositionFormatG.HasFlag(CoordinateFlaggedType.NoSpaces);

                if (lUseSpaces != value)
                {
                    Settings.ToggleG(CoordinateFlaggedType.NoSpaces);
                }
            }
        }

        /// <summary>
        /// AddLetterPair is not inverted: the getter returns the bit as is, and the setter toggles
        /// only when it differs from the value.
        /// </summary>
        public bool OsgbUsePrefixLetters
        {
            get => Settings.PositionFormatG.HasFlag(CoordinateFlaggedType.AddLetterPair);
            set
            {
                var lLetterPair = Settings.PositionFormatG.HasFlag(CoordinateFlaggedType.AddLetterPair);

                if (lLetterPair != value)
                {
                    Settings.ToggleG(CoordinateFlaggedType.AddLetterPair);
                }
            }
        }

        public bool IngUsePrefixLetter
        {
            get => Settings.PositionFormatI.HasFlag(CoordinateFlaggedType.AddLetterPair);
            set
            {
                var lLetterPair = Settings.PositionFormatI.HasFlag(CoordinateFlaggedType.AddLetterPair);

                if (lLetterPair != value)
                {
                    Settings.ToggleI(CoordinateFlaggedType.AddLetterPair);
                }
            }
        }

        /// <summary>
        /// The default style properties are matched against this list, so their names are raised
        /// after the new list is stored, letting bindings re-read them.
        /// </summary>
        public ObservableCollection<WpStyle> WpStylesObs
        {
            set
            {
                SetProperty("WpStylesObs", value);
                RaisePropertyChanged("DefaultWpIconStyle");
                RaisePropertyChanged("DefaultRtPtIconStyle");
                RaisePropertyChanged("DefaultTkIconStyle");
            }
        }

        public ObservableCollection<LineStyle> LineStylesObs
        {
            set
            {
                SetProperty("LineStylesObs", value);
                RaisePropertyChanged("DefaultRtLineStyle");
                RaisePropertyChanged("DefaultTkLineStyle");
            }
        }

        public LineStyle DefaultRtLineStyle
        {
            set => SetProperty(nameof(DefaultRtLineStyle), value);
        }

        public WpStyle DefaultWpIconStyle
        {
            set => SetProperty(nameof(DefaultWpIconStyle), value);
        }

        public WpStyle DefaultTkIconStyle
        {
            set => SetProperty(nameof(DefaultTkIconStyle), value);
        }

        public WpStyle DefaultRtPtIconStyle
        {
            set => SetProperty(nameof(DefaultRtPtIconStyle), value);
        }

        public LineStyle DefaultTkLineStyle
        {
            set => SetProperty(nameof(DefaultTkLineStyle), value);
        }

        /// <summary>
        /// The field is set before SetProperty, so the DisplayName raised afterwards already reads
        /// the new icon.
        /// </summary>
        public MelvatraIcon DefaultWpIcon
        {
            set
            {
                _defaultWpIcon = value;
                SetProperty(nameof(DefaultWpIcon), value);
                RaisePropertyChanged(nameof(DefaultWpIconDisplayName));
            }
        }

        /// <summary>
        /// Null until DefaultWpIcon has been set at least once; the null-conditional keeps a
        /// missing icon from throwing.
        /// </summary>
        public string DefaultWpIconDisplayName => _defaultWpIcon?.DisplayName;

        public MelvatraIcon DefaultRtIcon
        {
            set
            {
                _defaultRtIcon = value;
                SetProperty(nameof(DefaultRtIcon), value);
                RaisePropertyChanged(nameof(DefaultRtIconDisplayName));
            }
        }

        public string DefaultRtIconDisplayName => _defaultRtIcon?.DisplayName;

        public MelvatraIcon DefaultTkIcon
        {
            set
            {
                _defaultTkIcon = value;
                SetProperty(nameof(DefaultTkIcon), value);
                RaisePropertyChanged(nameof(DefaultTkIconDisplayName));
            }
        }

        public MelvatraIcon DefaultGpsIcon
        {
            set => SetProperty(nameof(DefaultGpsIcon), value);
        }

        public string DefaultTkIconDisplayName => _defaultTkIcon?.DisplayName;

        /// <summary>
        /// Read-only views of the keep-colour settings, with no setters to raise them, so
        /// ExecuteDefaultColourSettingsCommand raises all five after changing the settings.
        /// </summary>
        public bool PrimaryHoverColorEnabled =>
            Settings.KeepHoverColour.HasFlag(AppDataColorType.PrimaryColour);

        public bool SecondaryHoverColorEnabled =>
            Settings.KeepHoverColour.HasFlag(AppDataColorType.SecondaryColour);

        public bool EditColorEnabled => Settings.KeepEditColour;

        public bool SelectedColorEnabled => Settings.KeepColour;
         
        public bool SelectedRouteColorEnabled => Settings.KeepSelectedEntityColour;
        
        public bool AddAccuracyToTrackPointComment
        {
            set => SetProperty(nameof(AddAccuracyToTrackPointComment), value); 
        }

        public bool ProtectedEdit
        {
            set => SetProperty(nameof(ProtectedEdit), value); 
        }

        public bool GrabHandle
        {
            set => SetProperty(nameof(GrabHandle), value);
        }
        
        public bool GrabHandleEditOnly
        {
            set => SetProperty(nameof(GrabHandleEditOnly), value);
        }
        
        public bool PrimaryHoverChecked
        {
            set => SetProperty("PrimaryHoverChecked", value);
        }

        public bool SecondaryHoverChecked
        {
            set => SetProperty("SecondaryHoverChecked", value);
        }

        public bool EditStyleChecked
        {
            set => SetProperty("EditStyleChecked", value);
        }

        public bool SelectedStyleChecked
        {
            set => SetProperty("SelectedStyleChecked", value);
        }

        /// <summary>
        /// The list is kept in _precision because SetPrecision indexes into it, so it must be set
        /// before SetPrecision runs.
        /// </summary>
        public ObservableCollection<ComboItem> Precision
        {
            set
            {
                _precision = value;
                SetProperty("Precision", value);
            }
        }

        public ComboItem OsgbPrecision
        {
            set => SetProperty("OsgbPrecision", value);
        }

        public ComboItem UtmPrecision
        {
            set => SetProperty("UtmPrecision", value);
        }

        public ComboItem Lambert93Precision
        {
            set => SetProperty("Lambert93Precision", value);
        }

        public ComboItem IngPrecision
        {
            set => SetProperty("IngPrecision", value);
        }

        public ObservableCollection<string> EditMode
        {
            set
            {
                _editMode = value;
                SetProperty("EditMode", value);
            }
        }

        public ObservableCollection<string> EditStyleMode
        {
            set
            {
                _editStyleMode = value;
                SetProperty("EditStyleMode", value);
            }
        }

        public ComboItem SelectedCoordinateCombo
        {
            set => SetProperty("SelectedCoordinateCombo", value);
        }
        
        public string ResetText => "Reset selections?";
        public string ResetIconsText => "Reset icon library?";
        public string ResetStylesText => "Reset style library?";
        public string ResetGazeteerText => "Reset gazetteer?";
        
        public bool DeName
        {
            set => SetProperty("DeName", value);
        }

        public bool Dewgs84
        {
            set => SetProperty("Dewgs84", value);
        }

        public bool DeGridPosition
        {
            set => SetProperty("DeGridPosition", value);
        }

        public bool DeDistance
        {
            set => SetProperty("DeDistance", value);
        }

        public bool DeCumulativeDistance
        {
            set => SetProperty("DeCumulativeDistance", value);
        }

        public bool DeHiddenDistance
        {
            set => SetProperty("DeHiddenDistance", value);
        }

        public bool DeCumulativeHiddenDistance
        {
            set => SetProperty("DeCumulativeHiddenDistance", value);
        }

        public bool DeBearing
        {
            set => SetProperty("DeBearing", value);
        }

        public bool DeTime
        {
            set => SetProperty("DeTime", value);
        }

        public bool DeEleFormatted
        {
            set => SetProperty("DeEleFormatted", value);
        }

        public bool DeMinHeight
        {
            set => SetProperty("DeMinHeight", value);
        }

        public bool DeMaxHeight
        {
            set => SetProperty("DeMaxHeight", value);
        }

        public bool DeAscent
        {
            set => SetProperty("DeAscent", value);
        }

        public bool DeDescent
        {
            set => SetProperty("DeDescent", value);
        }

        public bool DeTotalAscent
        {
            set => SetProperty("DeTotalAscent", value);
        }

        public bool DeTotalDescent
        {
            set => SetProperty("DeTotalDescent", value);
        }

        public bool DeEstimatedTime
        {
            set => SetProperty("DeEstimatedTime", value);
        }

        public bool DeCumulativeEstimatedTime
        {
            set => SetProperty("DeCumulativeEstimatedTime", value);
        }

        public bool DeMagVar
        {
            set => SetProperty("DeMagVar", value);
        }

        public bool DeCmt
        {
            set => SetProperty("DeCmt", value);
        }

        public bool DeDsc
        {
            set => SetProperty("DeDsc", value);
        }

        public bool DeSrc
        {
            set => SetProperty("DeSrc", value);
        }

        public bool DeSym
        {
            set => SetProperty("DeSym", value);
        }

        public bool DeType
        {
            set => SetProperty("DeType", value);
        }

        public bool LineStyle
        {
            set => SetProperty("LineStyle", value);
        }

        public bool WpStyle
        {
            set => SetProperty("WpStyle", value);
        }

        public bool MarkersShowOnlyOne
        {
            set => SetProperty("MarkersShowOnlyOne", value);
        }

        public double MarkersDistance
        {
            set => SetProperty("MarkersDistance", value);
        }

        public bool UnitsDistanceImperial
        {
            // Miles or feet count as imperial. The setter only reaches StaticSettings if a bool
            // property named UnitsDistanceImperial exists there.
            get => StaticSettings.DistanceUnit is ALVATIA.Grids.GDDistanceUnit.Miles or ALVATIA.Grids.GDDistanceUnit.Feet;
            set => SetProperty("UnitsDistanceImperial", value);
        }

        public bool UnitsDistanceImperialInverted
        {
            set => SetProperty("UnitsDistanceImperialInverted", value);
        }

        public string DistanceString
        {
            // Formats 5000 with the current distance settings and removes every "5 " in the
            // result. A result of the form "5 km" would leave only "km" after the prefix text.
            get => $@"Guideline distances {(Settings.FormatDistanceDisplay(5000)).Replace("5 ", "")}";
        }
        
        public bool ScaleDataOnMap
        {
            set => SetProperty("ScaleDataOnMap", value);
        }

        public string AboutText => $"Version: {Utils.Utils.Version}\r\n" +
                                   "Built by: builder@mail.example";

        /// <summary>
        /// Commands are created once here. AboutLink and EstimatedTimeSyncProfiles are not assigned
        /// in this constructor and stay null unless set through their internal setters.
        /// </summary>
        public SettingsViewModel()
        {
            // Each command is created once here, so bindings keep the same instance for the life
            // of the view model.
            _defaultColourSettings = new RelayCommand(ExecuteDefaultColourSettingsCommand);
            _openWpStyleManager = new RelayCommand(ExecuteOpenWpStyleManagerCommand);
            _openLineStyleManager = new RelayCommand(ExecuteOpenLineStyleManagerCommand);
            _openIconManager = new RelayCommand(ExecuteOpenIconManagerCommand);
            _subscriptionsLink = new Commands.RelayCommand(ExecuteSubscriptionsLink);
            _setDefaultWpIcon = new RelayCommand(ExecuteSetDefaultWpIcon);
            _setDefaultRouteIcon = new RelayCommand(ExecuteSetDefaultRouteIcon);
            _setDefaultTrackIcon = new RelayCommand(ExecuteSetDefaultTrackIcon);
            // Each run pushes a new EstimatedTime page. The task from PushModalAsync is discarded,
            // so the command returns as soon as the push starts.
            _estimatedTimeNewProfile = new Commands.RelayCommand(() => NavMan.PushModalAsync(new UI.EstimatedTime()));
        }

        /// <summary>
        /// Written as async void to fit RelayCommand's action; it awaits the service call that
        /// opens the management site.
        /// </summary>
        private async void ExecuteSubscriptionsLink()
        {
            await ObmsService.ShowManagementSite();
        }

        /// <summary>
        /// Brings the signed-in user's subscriptions from the service into the list.
        /// </summary>
        public async System.Threading.Tasks.Task SyncSubscriptionsAsync()
        {
            // The user id comes from a new StaticSettingsXML each time, and the database service
            // is resolved from the app container on every sync.
            await TelreTra.Models.MySubscriptions.SyncAsync(App.Resolve<TelreTra.Interfaces.IDatabaseService>(), new OMN3.Models.StaticSettingsXML().UserId);
            // Raised only after the sync finishes, so bindings re-read the collection once it
            // holds the synced items.
            RaisePropertyChanged(nameof(Subscriptions));
        }

        /// <summary>
        /// Remembers the current waypoint icon name before opening the icon manager. If the modal
        /// returns null, the name is put back, because the manager may have changed the setting
        /// while it was open. The waypoint default stores DisplayName, while the route and track
        /// defaults store IconName.
        /// </summary>
        private async void ExecuteSetDefaultWpIcon()
        {
            _LastDefaultWpIconName = StaticSettings.DefaultWpIcon;

            var lResult = await App.SelectIconAsync(UI.SelectCommandEnum.Return);
            if (lResult != null)
            {
                StaticSettings.DefaultWpIcon = ((MelvatraIcon)lResult).DisplayName;
                DefaultWpIcon = (MelvatraIcon)lResult;

                // Refresh default checkbox in icon manager's UI
                RaisePropertyChanged(nameof(DefaultRoutepointIconCheckBoxValue));
                RaisePropertyChanged(nameof(DefaultTrackpointIconCheckBoxValue));
            }
            else
            {
                // Writes only when the name differs, so an unchanged setting is not assigned
                // again.
                if (_LastDefaultWpIconName != StaticSettings.DefaultWpIcon)
                {
                    StaticSettings.DefaultWpIcon = _LastDefaultWpIconName;
                }
            }
        }

        /// <summary>
        /// Same flow as the waypoint icon, but any result that is not an MelvatraIcon counts as a
        /// cancel. In that case the saved name is written back unconditionally.
        /// </summary>
        private async void ExecuteSetDefaultRouteIcon()
        {
            _LastDefaultRouteIconName = StaticSettings.DefaultRtIcon;

            var lResult = await App.SelectIconAsync(UI.SelectCommandEnum.Return);

            // Null and any other type fail this pattern, so both are treated as a cancel.
            if (lResult is MelvatraIcon lMelvatraIcon)
            {
                DefaultRtIcon = lMelvatraIcon;
                // SetProperty in DefaultRtIcon passes the icon object, which fails the type check
                // against the name setting, so the name must be stored separately here.
                StaticSettings.DefaultRtIcon = lMelvatraIcon.IconName;

                // Refresh default checkbox in icon manager's UI
                RaisePropertyChanged(nameof(DefaultRoutepointIconCheckBoxValue));
                RaisePropertyChanged(nameof(DefaultTrackpointIconCheckBoxValue));
            }
            else
            {
                StaticSettings.DefaultRtIcon = _LastDefaultRouteIconName;
            }
        }

        /// <summary>
        /// Same flow as the route icon, for the track default and its saved name. A cancel, or a
        /// result that is not an MelvatraIcon, writes the saved name back unconditionally.
        /// </summary>
        private async void ExecuteSetDefaultTrackIcon()
        {
            _LastDefaultTrackIconName = StaticSettings.DefaultTkIcon;

            var lResult = await App.SelectIconAsync(UI.SelectCommandEnum.Return);

            if (lResult is MelvatraIcon lMelvatraIcon)
            {
                // The name is stored before the icon property is set, which is the opposite order
                // to the route method. Both end with the same stored name, since SetProperty skips
                // the icon object.
                StaticSettings.DefaultTkIcon = lMelvatraIcon.IconName;
                DefaultTkIcon = lMelvatraIcon;

                // Refresh default checkbox in icon manager's UI
                RaisePropertyChanged(nameof(DefaultRoutepointIconCheckBoxValue));
                RaisePropertyChanged(nameof(DefaultTrackpointIconCheckBoxValue));
            }
            else
            {
                StaticSettings.DefaultTkIcon = _LastDefaultTrackIconName;
            }
        }
        
        /// <summary>
        /// The three manager commands only await the App call that shows each screen. None of them
        /// refresh any property here afterwards.
        /// </summary>
        private async void ExecuteOpenIconManagerCommand()
        {
            await App.ShowIconManagerAsync();
        }

        private async void ExecuteOpenLineStyleManagerCommand()
        {
            await App.ShowLineStyleManagerAsync();
        }

        private async void ExecuteOpenWpStyleManagerCommand()
        {
            await App.ShowWpStyleManagerAsync();
        }

        /// <summary>
        /// Turns every keep-colour option on: both hover bits, edit, selected and selected entity.
        /// It then raises the five read-only properties that read them. ResetSelections also calls
        /// this.
        /// </summary>
        private void ExecuteDefaultColourSettingsCommand()
        {
            Settings.KeepHoverColour = AppDataColorType.PrimaryColour | AppDataColorType.SecondaryColour;
            Settings.KeepEditColour = true;
            Settings.KeepColour = true;
            Settings.KeepSelectedEntityColour = true;

            RaisePropertyChanged("PrimaryHoverColorEnabled");
            RaisePropertyChanged("SecondaryHoverColorEnabled");
            RaisePropertyChanged("EditColorEnabled");
            RaisePropertyChanged("SelectedColorEnabled");
            RaisePropertyChanged("SelectedRouteColorEnabled");
        }

        /// <summary>
        /// Maps the stored precision to a list position: 0 selects index 0, 3 selects index 2, and
        /// 5 selects index 3. Any other value leaves OsgbPrecision unchanged. A stored 5 needs at
        /// least four items in _precision.
        /// </summary>
        private void SetPrecision()
        {
            if (StaticSettings.OsgbPrecision == 0)
                OsgbPrecision = _precision[0];
            if (StaticSettings.OsgbPrecision == 3) OsgbPrecision = _precision[2];
            if (StaticSettings.OsgbPrecision == 5) OsgbPrecision = _precision[3];
        }

        /// <summary>
        /// Does nothing unless the GB format has its Grid bit set. Otherwise it stores the datum
        /// and posts an OsgbDatumChanged message with this view model as sender.
        /// </summary>
        private void SetDatum(GPDatum aGpDatum)
        {
            if (!Settings.PositionFormatG.HasFlag(CoordinateFlaggedType.Grid))
                return;

            StaticSettings.Datum = aGpDatum;
            // The message is sent on the main thread, so subscribers can update the UI directly.
            Device.BeginInvokeOnMainThread(() => MessagingCenter.Instance.Send(this, "OsgbDatumChanged"));
        }

        /// <summary>
        /// Maps a column index to its De property: 0 is DeName up to 18 DeMagVar, then 20 DeCmt up
        /// to 24 DeType. An index with no case, such as 19 or anything above 24, changes nothing.
        /// </summary>
        private void SetVis(int i, bool aValue)
        {
            switch (i)
            {
                case 0:
                    DeName = aValue;
                    break;
                case 1:
                    Dewgs84 = aValue;
                    break;
                case 2:
                    DeGridPosition = aValue;
                    break;
                case 3:
                    DeDistance = aValue;
                    break;
                case 4:
                    DeCumulativeDistance = aValue;
                    break;
                case 5:
                    DeHiddenDistance = aValue;
                    break;
                case 6:
                    DeCumulativeHiddenDistance = aValue;
                    break;
                case 7:
                    DeBearing = aValue;
                    break;
                case 8:
                    DeTime = aValue;
                    break;
                case 9:
                    DeEleFormatted = aValue;
                    break;
                case 10:
                    DeMinHeight = aValue;
                    break;
                case 11:
                    DeMaxHeight = aValue;
                    break;
                case 12:
                    DeAscent = aValue;
                    break;
                case 13:
                    DeDescent = aValue;
                    break;
                case 14:
                    DeTotalAscent = aValue;
                    break;
                case 15:
                    DeTotalDescent = aValue;
                    break;
                case 16:
                    DeEstimatedTime = aValue;
                    break;
                case 17:
                    DeCumulativeEstimatedTime = aValue;
                    break;
                case 18:
                    DeMagVar = aValue;
                    break;
                case 20:
                    DeCmt = aValue;
                    break;
                case 21:
                    DeDsc = aValue;
                    break;
                case 22:
                    DeSrc = aValue;
                    break;
                case 23:
                    DeSym = aValue;
                    break;
                case 24:
                    DeType = aValue;
                    break;
            }
        }
        #endregion
        public ObservableCollection<EstimatedTime> EstimatedTimeCombo
        {
            set => SetProperty(nameof(EstimatedTimeCombo), value);
        }

        public EstimatedTime SelectedEstimatedTimeProfile
        {
            set => SetProperty(nameof(SelectedEstimatedTimeProfile), value);
        }

        /// <summary>
        /// Read from EstimatedTime.Selected on every access, so the unit properties follow any
        /// change of the selected profile once their names are raised.
        /// </summary>
        private static EstimatedTime CurrentProfile => EstimatedTime.Selected;

        /// <summary>
        /// Keeps the value under the property's name, stores it in the setting of that name in
        /// StaticSettings when there is one of its type, and raises its change.
        /// </summary>
        private void SetProperty(string aName, object aValue)
        {
            // Stored first, so the value is kept even when no matching setting exists.
            _values[aName] = aValue;
            // Looks up only public static properties with exactly this name. For example,
            // "GpsSeconds" finds the int setting of that name, while a name with no match returns
            // null.
            var setting = typeof(StaticSettings).GetProperty(aName, BindingFlags.Public | BindingFlags.Static);
            // IsInstanceOfType is false for null and for a boxed type different from the
            // property's. So null is never written, and an int value does not reach a double
            // property.
            if (setting != null && setting.CanWrite && setting.PropertyType.IsInstanceOfType(aValue))
                setting.SetValue(null, aValue);
            // Raised after both stores, so handlers reading the settings see the new value.
            OnPropertyChanged(aName);
        }

        /// <summary>
        /// Each SKColor channel is a byte passed on as an int in the range 0 to 255. For example,
        /// red 255, green 128, blue 0, alpha 255 keeps those numbers.
        /// </summary>
        private static Xamarin.Forms.Color ToColor(SkiaSharp.SKColor aColor)
        {
            return Xamarin.Forms.Color.FromRgba(aColor.Red, aColor.Green, aColor.Blue, aColor.Alpha);
        }

        /// <summary>
        /// The theme the app is shown in; a change is kept and shown at once.
        /// </summary>
        public ThemeManager.Themes Theme
        {
            get => ThemeManager.CurrentTheme;
            set
            {
                ThemeManager.SaveTheme(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Puts the units, the colours and their use, the GPS marker and the estimated-time profile
        /// back to their defaults.
        /// </summary>
        public void ResetSelections()
        {
            StaticSettings.ResetSelections();
            // Reapplies the default colour options and raises their read-only properties, on top
            // of what StaticSettings.ResetSelections resets.
            ExecuteDefaultColourSettingsCommand();
            // An empty property name tells listeners that every property may have changed, so each
            // binding re-reads its value.
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Copies the selected profile's speed, ascent and descent into the bound values, using 0
        /// for each when no profile is selected. It then raises the two unit labels, which have no
        /// setters.
        /// </summary>
        private void UpdateEstimatedTimeUI()
        {
            EstimatedTimeSpeed       = CurrentProfile?.Speed ?? 0;
            EstimatedTimeAscent      = CurrentProfile?.Ascent ?? 0;
            EstimatedTimeDescent     = CurrentProfile?.Descent ?? 0;
            RaisePropertyChanged(nameof(EstimatedTimeSpeedUnit));
            RaisePropertyChanged(nameof(EstimatedTimeAltitudeUnit));
        }

        public double EstimatedTimeSpeed
        {
            set => SetProperty(nameof(EstimatedTimeSpeed), value);
        }

        public string EstimatedTimeSpeedUnit
        {
            // A null profile gives a null unit, which falls to the discard arm, so the label is
            // empty.
            get => CurrentProfile?.Unit switch
            {
                ProfileUnits.Metric   => "km/h",
                ProfileUnits.Imperial => "mph",
                ProfileUnits.Nautical => "knot",
                _ => ""
            };
        }

        public double EstimatedTimeAscent
        {
            set => SetProperty(nameof(EstimatedTimeAscent), value);
        }
        
        public double EstimatedTimeDescent
        {
            set => SetProperty(nameof(EstimatedTimeDescent), value);
        }
        public string EstimatedTimeAltitudeUnit
        {
            // Nautical profiles use the same metres-per-hour label as metric; only imperial uses
            // yards.
            get => CurrentProfile?.Unit switch
            {
                ProfileUnits.Metric   => "m/h",
                ProfileUnits.Imperial => "yd/h",
                ProfileUnits.Nautical => "m/h",
                _ => ""
            };
        }
    }
}
