/*
 * Holds one current line style and one current waypoint style and exposes their fields as bindable
 * properties for a style editor. Every setter writes into the current style and then calls
 * UpdateStyleLineUI or UpdateStyleWpUI. Those methods queue copies of the values into
 * Application.Current.Properties on the main thread, start a save of the style, and raise change
 * notices for the colour properties. The constructor first loads stored styles into the
 * MelvatraStyleManager libraries by blocking on the database calls. Only then does it take the
 * default styles from those libraries as the current ones. Create and delete commands change the
 * libraries and the store, and then switch the current style, which makes bindings re-read every
 * property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OMN3.Utils;
using TelreTra.Interfaces;
using OMN3.Commands;
using OMN3.Extensions;
using OMN3.Resources;
using ALVATIA.Models;
using OMN3.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public class SMViewModel : BaseViewModel
    {
        /// <summary>
        /// Set from library lookups and from styles added to the libraries, so the setters edit the
        /// same object the library holds.
        /// </summary>
        private WpStyle _currentWpStyle;
        private LineStyle _currentLineStyle;

        /// <summary>
        /// Three separate lists for line, waypoint text and waypoint background transparency, each
        /// filled with the same entries by FillTransparencyCollection.
        /// </summary>
        private ObservableCollection<string> _transparencyObs;
        private ObservableCollection<string> _transparencyObsFont;
        private ObservableCollection<string> _transparencyObsBackground;

        private ObservableCollection<string> _font;
        private ObservableCollection<string> _fontSize;
        private int _size;

        public Color LineColor
        {
            // Re-derived from the style's colour on every read, through its hex text, so the style
            // stays the only place the colour is kept.
            get => Color.FromHex(CurrentLineStyle.LineColor.GetColorHex());
            set
            {
                // UpdateStyleLineUI raises the LineColor notice after the write, so a bound picker
                // reads back the stored colour rather than the value it sent.
                CurrentLineStyle.LineColor.SetFromXFColor(value);
                UpdateStyleLineUI();
            }
        }

        public Color TextColor
        {
            get => Color.FromHex(CurrentWpStyle.FontColor.GetColorHex());
            set
            {
                CurrentWpStyle.FontColor.SetFromXFColor(value);
                UpdateStyleWpUI();
            }
        }

        public Color BackgroundColor
        {
            get => Color.FromHex(CurrentWpStyle.BackgroundColor.GetColorHex());
            set
            {
                CurrentWpStyle.BackgroundColor.SetFromXFColor(value);
                UpdateStyleWpUI();
            }
        }

        /// <summary>
        /// Edits the default line and waypoint styles until others are chosen.
        /// </summary>
        public SMViewModel()
        {
            LoadStyles();
            StaticDataNew.SMViewModel = this;
            // Both create commands prompt with an empty default; an empty or null answer makes the
            // create method return false without touching the libraries.
            NewWpCommand = new RelayCommand(async () => await NewWpStyleAsync(await App.RequestInputAsync(AppResources.InputName, AppResources.NewStyleTitle, AppResources.OK, "")));
            NewLineCommand = new RelayCommand(async () => await NewLineStyleAsync(await App.RequestInputAsync(AppResources.InputName, AppResources.NewStyleTitle, AppResources.OK, "")));
            DeleteWpCommand = new RelayCommand(async () => await DeleteWpStyleAsync());
            DeleteLineCommand = new RelayCommand(async () => await DeleteLineStyleAsync());

            _currentLineStyle = MelvatraStyleManager.LineStyles[MelvatraStyleManager.DefaultLineStyleName];
            _currentWpStyle = MelvatraStyleManager.WpStyles[MelvatraStyleManager.DefaultWpStyleName];

            _transparencyObs = new ObservableCollection<string>();
            _transparencyObsFont = new ObservableCollection<string>();
            _transparencyObsBackground = new ObservableCollection<string>();

            FillTransparencyCollection(_transparencyObs);
            TransparencyObsFont = _transparencyObsFont;
            TransparencyObsBackground = _transparencyObsBackground;

            _font = new ObservableCollection<string>();
            _fontSize = new ObservableCollection<string>();
            // A fixed list of font names; FontSelected stores the picked string unchanged in the
            // style.
            foreach (var font in new[] { "Helvetica", "Arial", "Times New Roman", "Courier New" })
                _font.Add(font);
            // Even sizes from 8 to 32, giving 13 entries, all whole numbers so FontSizeSelected
            // can convert them.
            for (int size = 8; size <= 32; size += 2)
                _fontSize.Add(size.ToString());

            FillTransparencyCollection(_transparencyObsFont);
            FillTransparencyCollection(_transparencyObsBackground);
        }

        public Command CommandTextColor { get; set; }

        public RelayCommand NewLineCommand { get; internal set; }

        public RelayCommand NewWpCommand { get; internal set; }

        public RelayCommand DeleteLineCommand { get; internal set; }

        public RelayCommand DeleteWpCommand { get; internal set; }

        public ObservableCollection<string> Font
        {
            get => _font;
            set => _font = value;
        }

        public string FontSelected
        {
            // A null selection is ignored, so the style keeps its current font.
            get => CurrentWpStyle.Font;
            set 
            {
                if (value != null)
                {
                    CurrentWpStyle.Font = value;
                    UpdateStyleWpUI();
                }
            }
        }

        public bool UseBackground
        {
            get => CurrentWpStyle.BackgroundUse;
            set
            {
                CurrentWpStyle.BackgroundUse = value;
                UpdateStyleWpUI();
            }
        }

        public ObservableCollection<string> FontSize
        {
            get => _fontSize;
            set => _fontSize = value;
        }

        public string FontSizeSelected
        {
            get => CurrentWpStyle.FontSize.ToString();
            set
            {
                if (value != null)
                {
                    // Convert.ToInt32 throws a FormatException on text that is not a whole number;
                    // the FontSize list supplies only such text.
                    CurrentWpStyle.FontSize = Convert.ToInt32(value);
                    UpdateStyleWpUI();
                }
            }
        }

        // transparency
        public ObservableCollection<string> TransparencyObs
        {
            get => _transparencyObs;
            set
            {
                _transparencyObs = value;
            }
        }

        public ObservableCollection<string> TransparencyObsFont
        {
            get => _transparencyObsFont;
            set
            {
                _transparencyObsFont = value;
            }
        }

        public ObservableCollection<string> TransparencyObsBackground
        {
            get => _transparencyObsBackground;
            set
            {
                _transparencyObsBackground = value;
            }
        }

        /// <summary>
        /// Write-only: the picked text is turned into an alpha value and is not read back.
        /// </summary>
        public string TransparencySelected
        {
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    // Treats the converted value as a transparency fraction. For example, 0.4
                    // gives 255 − 102 = 153, 0 gives 255 (opaque) and 1 gives 0.
                    CurrentLineStyle.LineAlpha = (byte)(255.0 - (SharedDefinitions.ConvertStringToDouble(value) * 255.0));
                    UpdateStyleLineUI();
                }
            }
        }

        public string TransparencySelectedFont
        {
            set
            {
                // Turns the percent sign into a space, which int.TryParse accepts as trailing
                // white space. "40 %" becomes 40, so alpha is 255 − 10200/100 = 153 in integer
                // arithmetic. Both "100 %" and "100%" give 0. Text that is not a number is
                // ignored.
                if (value != null && int.TryParse(value.Replace('%', ' '), out int percent))
                {
                    CurrentWpStyle.TextAlpha = (byte)(255 - percent * 255 / 100);
                    UpdateStyleWpUI();
                }
            }
        }

        public string TransparencySelectedBackground
        {
            set
            {
                if(! String.IsNullOrEmpty(value))
                {
                    // The "Text Only" entry makes the background fully transparent. Every other
                    // entry is converted the same way as line transparency.
                    if(value == "Text Only")
                    {
                        CurrentWpStyle.BackgroundAlpha = 0;
                    }
                    else
                    {
                       CurrentWpStyle.BackgroundAlpha = (byte)(255.0 - (SharedDefinitions.ConvertStringToDouble(value) * 255.0));
                    }
                    UpdateStyleWpUI();
                }
            }
        }

        //Styles

        public ObservableCollection<WpStyle> WpStylesObs { get; } = MelvatraStyleManager.WpStylesObs;

        /// <summary>
        /// Property initialisers run before the constructor body, so both collections are taken
        /// from the manager before LoadStyles adds stored styles. They show those styles only if
        /// the manager's Add puts them into these same collection objects.
        /// </summary>
        public ObservableCollection<LineStyle> LineStylesObs { get; } = MelvatraStyleManager.LineStylesObs;

        public bool MarkersTick
        {
            get => CurrentLineStyle.MarkersTick;
            set
            {
                CurrentLineStyle.MarkersTick = value; 
                UpdateStyleLineUI();
            }
        }

        public bool MarkersArrow
        {
            get => CurrentLineStyle.MarkersArrow;
            set
            {
                CurrentLineStyle.MarkersArrow = value;
                UpdateStyleLineUI();
            }
        }

        public int LineWidth
        {
            get => CurrentLineStyle.LineWidth;
            set
            {
                // Convert.ToByte throws an OverflowException for widths outside 0 to 255.
                CurrentLineStyle.LineWidth = Convert.ToByte(value);
                UpdateStyleLineUI();
            }
        }

        /// <summary>
        /// The style the setters edit; choosing another one has every value read again.
        /// </summary>
        public LineStyle CurrentLineStyle
        {
            get => _currentLineStyle;
            set
            {
                if (value != null)
                {
                    _currentLineStyle = value;
                    // An empty property name tells bindings that every property changed.
                    OnPropertyChanged(string.Empty);
                }
            }
        }

        public WpStyle CurrentWpStyle
        {
            get => _currentWpStyle;
            set
            {
                // A null value is ignored, so CurrentWpStyle is never null; every waypoint getter
                // and setter dereferences it.
                if (value != null)
                {
                    _currentWpStyle = value;
                    OnPropertyChanged(string.Empty);
                }
            }
        }

        public int WpSize
        {
            get => (int)CurrentWpStyle.Size;
            set
            {
                CurrentWpStyle.Size = value;
                UpdateStyleWpUI();
            }

        }

        public bool ShowIcon
        {
            get => CurrentWpStyle.ShowIcon;
            set
            {
                CurrentWpStyle.ShowIcon = value;
                UpdateStyleWpUI();
            }
        }

        public bool ShowName
        {
            get => CurrentWpStyle.ShowName;
            set
            {
                CurrentWpStyle.ShowName = value;
                UpdateStyleWpUI();


            }
        }

        public bool ShowComment
        {
            get => CurrentWpStyle.ShowComment;
            set
            {
                CurrentWpStyle.ShowComment = value;
                UpdateStyleWpUI();
            }
        }

        public bool ShowDescription
        {
            get => CurrentWpStyle.ShowDescription;
            set
            {
                CurrentWpStyle.ShowDescription = value;
                UpdateStyleWpUI();
            }
        }

        /// <summary>
        /// Adds "0 %", then 20 to 100 in steps of 20 with a space before the sign, then "100%",
        /// giving 7 entries.
        /// </summary>
        private void FillTransparencyCollection(ObservableCollection<string> aCollection)
        {
            aCollection.Add("0 %");
            for (int percent = 20; percent <= 100; percent += 20)
            {
                aCollection.Add(percent.ToString() + " %");
            }

            aCollection.Add("100%");
            return;
        }


        /// <summary>
        /// Sets the three channels of the line, text and background colours to 128. This method
        /// calls neither update method, so it writes nothing to Properties, saves nothing and
        /// raises no notice itself.
        /// </summary>
        public void Reset()
        {
            CurrentLineStyle.LineColor.A128R = 128;
            CurrentLineStyle.LineColor.A128G = 128;
            CurrentLineStyle.LineColor.A128B = 128;

            CurrentWpStyle.FontColor.A128R = 128;
            CurrentWpStyle.FontColor.A128G = 128;
            CurrentWpStyle.FontColor.A128B = 128;

            CurrentWpStyle.BackgroundColor.A128R = 128;
            CurrentWpStyle.BackgroundColor.A128G = 128;
            CurrentWpStyle.BackgroundColor.A128B = 128;
        }

        /// <summary>
        /// The Properties writes are queued to the main thread, but the save starts at once and is
        /// not awaited. The method can therefore return, and the save can begin, before those
        /// writes happen.
        /// </summary>
        public void UpdateStyleLineUI()
        {
            // Set the UI
            MainThread.BeginInvokeOnMainThread( () =>
            {
                Application.Current.Properties["LINE-COLOR"] = CurrentLineStyle.LineColor.GetColorHex();
                CurrentLineStyle.LineColor.SaveAsHex("LINE-COLOR-HEX");

                // LINE-TRACKPTS holds the arrow-marker flag.
                Application.Current.Properties["LINE-TRACKPTS"] = CurrentLineStyle.MarkersArrow ? "true" : "false";

                Application.Current.Properties["LINE-TICK"] = CurrentLineStyle.MarkersTick ? "true" : "false";

                Application.Current.Properties["LINE-WIDTH"] = CurrentLineStyle.LineWidth;

            });
            _ = LineStyle.SaveAsync(CurrentLineStyle);
            OnPropertyChanged(nameof(LineColor));

        }

        /// <summary>
        /// Follows the same order as UpdateStyleLineUI: queued Properties writes, then a save that
        /// is started but not awaited.
        /// </summary>
        public void UpdateStyleWpUI()
        {
            // Set the UI
            MainThread.BeginInvokeOnMainThread(() =>
           {
            CurrentWpStyle.FontColor.SaveAsHex("TEXT-COLOR");
               CurrentWpStyle.BackgroundColor.SaveAsHex("BACKGROUND-COLOR");

               Application.Current.Properties["TEXT-SIZE"] = CurrentWpStyle.Size;
               Application.Current.Properties["TEXT-SIGN"] = CurrentWpStyle.ShowIcon ? "true" : "false";
               Application.Current.Properties["TEXT-NAME"] = CurrentWpStyle.ShowName ? "true" : "false";
               Application.Current.Properties["TEXT-COMMENT"] = CurrentWpStyle.ShowComment ? "true" : "false";
               Application.Current.Properties["TEXT-DESCR"] = CurrentWpStyle.ShowDescription ? "true" : "false";
               Application.Current.Properties["TEXT-USE-BACKGROUND"] = CurrentWpStyle.BackgroundUse ? "true" : "false";
               Application.Current.Properties["TEXT-SIZE"] = CurrentWpStyle.FontSize;
               Application.Current.Properties["TEXT-FORMAT-GENERAL"] = CurrentWpStyle.Font;



           });
            _ = WpStyle.SaveAsync(CurrentWpStyle);
            // Only the two colour notices are raised here. The other waypoint properties are
            // raised by the control that set them, or all at once when the current style changes.
            OnPropertyChanged(nameof(TextColor));
            OnPropertyChanged(nameof(BackgroundColor));
        }

        /// <summary>
        /// Puts the styles kept in the store into the style libraries; a kept style of a name the
        /// library has already fills that style, so those who hold it keep it.
        /// </summary>
        private static void LoadStyles()
        {
            var databaseService = App.Resolve<IDatabaseService>();
            // Blocks on each query with .Result, so the constructor does not return until every
            // stored style has been read. Each stored name is looked up through a fresh style that
            // carries only that name.
            foreach (var name in databaseService.GetWpStylesOrderByNameAsync().Result)
                foreach (var record in databaseService.GetStyleWpDbCollectionAsync(new WpStyle(name)).Result)
                    LoadStyle(record.StyleWpBytes, MelvatraStyleManager.WpStyles, MelvatraStyleManager.Add);
            foreach (var name in databaseService.GetLineStylesOrderByNameAsync().Result)
                foreach (var record in databaseService.GetLineStylesAsync(new LineStyle(name)).Result)
                    LoadStyle(record.StyleLineBytes, MelvatraStyleManager.LineStyles, MelvatraStyleManager.Add);
        }

        /// <summary>
        /// Looks the new object up by its ToString() text, so a stored style merges into a library
        /// entry only where ToString gives that entry's key. On a match, PopulateObject copies the
        /// JSON values into the held object and the freshly parsed one is dropped.
        /// </summary>
        private static void LoadStyle<T>(byte[] aBytes, Dictionary<string, T> aLibrary, Action<T> aAdd)
        {
            var json = Encoding.UTF8.GetString(aBytes);
            var style = JsonConvert.DeserializeObject<T>(json);
            if (aLibrary.TryGetValue(style.ToString(), out var held))
                JsonConvert.PopulateObject(json, held);
            else
                aAdd(style);
        }

        /// <summary>
        /// A new waypoint style like the default one, made the current style and saved; false when
        /// no name is given or the name is taken.
        /// </summary>
        public async Task<bool> NewWpStyleAsync(string aName)
        {
            if (string.IsNullOrEmpty(aName))
                return false;
            if (MelvatraStyleManager.WpStyles.ContainsKey(aName))
            {
                await App.AlertAsync(AppResources.AlertExistWPName);
                return false;
            }
            // The JSON round trip gives a deep copy, so the new style shares no nested objects,
            // such as colours, with the default. It keeps every default value except the name.
            var style = JsonConvert.DeserializeObject<WpStyle>(JsonConvert.SerializeObject(MelvatraStyleManager.WpStyles[MelvatraStyleManager.DefaultWpStyleName]));
            style.Name = aName;
            // Added before becoming current, so the library already holds it when bindings re-read
            // every property.
            MelvatraStyleManager.Add(style);
            CurrentWpStyle = style;
            // Setting CurrentWpStyle does not call UpdateStyleWpUI, so the new style is saved here
            // explicitly and awaited.
            await WpStyle.SaveAsync(style);
            return true;
        }

        /// <summary>
        /// Mirrors NewWpStyleAsync for line styles: null or empty names return false, a taken name
        /// alerts and returns false, otherwise a renamed copy of the default becomes current and is
        /// saved.
        /// </summary>
        public async Task<bool> NewLineStyleAsync(string aName)
        {
            if (string.IsNullOrEmpty(aName))
                return false;
            if (MelvatraStyleManager.LineStyles.ContainsKey(aName))
            {
                await App.AlertAsync(AppResources.AlertExistWPName);
                return false;
            }
            var style = JsonConvert.DeserializeObject<LineStyle>(JsonConvert.SerializeObject(MelvatraStyleManager.LineStyles[MelvatraStyleManager.DefaultLineStyleName]));
            style.Name = aName;
            MelvatraStyleManager.Add(style);
            CurrentLineStyle = style;
            await LineStyle.SaveAsync(style);
            return true;
        }

        /// <summary>
        /// Takes the current waypoint style out of the library and the store; what was drawn with it
        /// is drawn with the default style, which stays.
        /// </summary>
        public async Task<bool> DeleteWpStyleAsync()
        {
            var style = CurrentWpStyle;
            if (style.Name == MelvatraStyleManager.DefaultWpStyleName)
            {
                await App.AlertAsync(AppResources.DefaultStyleKept);
                return false;
            }
            // Removed from the library first. The stored records are then found through the style
            // and deleted one by one.
            MelvatraStyleManager.Remove(style);
            var databaseService = App.Resolve<IDatabaseService>();
            foreach (var record in await databaseService.GetStyleWpDbCollectionAsync(style))
                await databaseService.DeleteStyleWpAsync(record);
            // Switching back to the default raises every property, so bindings stop showing the
            // deleted style.
            CurrentWpStyle = MelvatraStyleManager.WpStyles[MelvatraStyleManager.DefaultWpStyleName];
            return true;
        }

        /// <summary>
        /// Mirrors DeleteWpStyleAsync for line styles: the default line style cannot be deleted,
        /// and afterwards it becomes current again.
        /// </summary>
        public async Task<bool> DeleteLineStyleAsync()
        {
            var style = CurrentLineStyle;
            if (style.Name == MelvatraStyleManager.DefaultLineStyleName)
            {
                await App.AlertAsync(AppResources.DefaultStyleKept);
                return false;
            }
            MelvatraStyleManager.Remove(style);
            var databaseService = App.Resolve<IDatabaseService>();
            foreach (var record in await databaseService.GetLineStylesAsync(style))
                await databaseService.DeleteLineStyleAsync(record);
            CurrentLineStyle = MelvatraStyleManager.LineStyles[MelvatraStyleManager.DefaultLineStyleName];
            return true;
        }
    }
}
